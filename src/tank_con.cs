/*
 * Drives one networked tank. Update turns movement input into wheel torque, steering and brakes,
 * scrolls the lvdai texture, and sets smoke and engine pitch. FixedUpdate swings paotai and
 * paoguan toward where camera_player faces. The owning instance fires through tank_fire, which
 * spawns a shell, pays from the stock counts in player_data_ingame, and sends tank_fire_rpc so
 * other peers spawn their own copy. Damage arrives through the get_damage RPC, but death, respawn
 * and falling out of the level are detected only in check_state, which Main schedules to repeat.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class tank_con : UnityEngine.MonoBehaviour
{
	public string tank_name;

	public float tank_speed;

	public float tank_turbo;

	public float tank_rot;

	public int tank_hp;

	public float tank_reload_time;

	public float tank_shootrange;

	public float tank_dead_time;

	public float tank_brake;

	public float lvdai_speed;

	/// <summary>
	/// Picks the texture offset axis that Update scrolls: 0 scrolls x, and any other value scrolls
	/// y.
	/// </summary>
	public int lvdai_dir;

	/// <summary>
	/// Selected weapon, 0 to 2, which picks the paodan_hit, paodan_bomb or paodan_nuke template.
	/// </summary>
	public int weapon_type;

	/// <summary>
	/// Stock tier in use, from 0 to 8: 0-2 belong to weapon 0, 3-5 to weapon 1 and 6-8 to weapon 2.
	/// The highest index with stock above zero wins. Values of 6 or more use the nuke reload time.
	/// </summary>
	public int weapon_paid_type;

	/// <summary>
	/// Set to tank_hp in Start, tank_data_setup and reborn. get_damage and a drop below y -320
	/// lower it, and it may go negative.
	/// </summary>
	public int tank_cur_hp;

	public bool dead;

	/// <summary>
	/// The attacker's weapon_paid_type, sent in the kill message. check_state sets it to 10 for a
	/// fall.
	/// </summary>
	public int enemy_paid_weapon_type;

	public string player_name;

	public string enemy_name;

	public int player_id;

	public int enemy_id;

	public int player_score;

	public int player_dead;

	public GameObject paotai;

	public GameObject paoguan;

	public GameObject camera_player;

	public GameObject camera_aim;

	public WheelCollider wheel_collider_fl;

	public WheelCollider wheel_collider_fr;

	public WheelCollider wheel_collider_bl;

	public WheelCollider wheel_collider_br;

	public GameObject lvdai;

	public GameObject paodan_hit;

	public GameObject paodan_bomb;

	public GameObject paodan_nuke;

	public GameObject tank_weapon_fire;

	public ParticleEmitter tank_fire_effect;

	public ParticleEmitter tank_fire_smoke;

	public ParticleEmitter tank_run_smoke;

	public ParticleEmitter tank_damage_smoke;

	public ParticleEmitter dead_smoke;

	/// <summary>
	/// Rest local position of paotai, captured in Start. fire_effect pushes paotai off it, and
	/// Update eases paotai back.
	/// </summary>
	public Vector3 paotai_pos;

	/// <summary>
	/// Smoothed throttle from -1 to 1. It scales motor torque, texture scroll and engine pitch.
	/// </summary>
	public float tank_cur_speed;

	/// <summary>
	/// Input direction in camera_player space, normalized each Update.
	/// </summary>
	public Vector3 move_dir;

	public Vector3 aim_dir;

	public bool move;

	public bool aim;

	public bool back;

	/// <summary>
	/// Move direction in the tank's own local space.
	/// </summary>
	public Vector3 tank_dir;

	public float tank_physic_speed;

	public float turbo_speed;

	public Vector3 cam_dir;

	/// <summary>
	/// Seconds left before the owner respawns. It only counts down while dead.
	/// </summary>
	public float dead_time;

	/// <summary>
	/// Seconds until tank_fire will shoot again.
	/// </summary>
	public float reload_time;

	public float tank_dir_dot;

	public weapon_con weapon_con;

	public explosion_manager explosion_manager;

	public GameObject tank_body;

	public GameObject tank_feixu;

	/// <summary>
	/// Coroutine. It takes part references from lod_con, resets state, loads stats on the owner,
	/// then after 0.2 s places the tank at a random spawn point.
	/// </summary>
	public virtual IEnumerator Start()
	{
		Vector3 centerOfMass = rigidbody.centerOfMass;
		// Moves the centre of mass to local height 0 and keeps its x and z.
		centerOfMass.y = 0;
		rigidbody.centerOfMass = centerOfMass;
		player_score = 0;
		player_dead = 0;
		// lod_con must sit on the same object. Its references replace paotai, paoguan, lvdai and
		// tank_body, so it must be read before the reparenting below.
		lod_con lod_con = (lod_con)gameObject.GetComponent("lod_con");
		paotai = lod_con.tank_paotai;
		paoguan = lod_con.tank_paoguan;
		lvdai = lod_con.tank_lvdai;
		tank_body = lod_con.tank_body;
		camera_aim.SetActive(false);
		// Parenting to paoguan makes camera_aim follow the barrel's aim.
		camera_aim.transform.parent = paoguan.transform;
		tank_feixu.SetActive(false);
		// check_state later calls do_dead on explosion_manager.
		if (GameObject.FindWithTag("explo"))
		{
			explosion_manager = (explosion_manager)GameObject.FindWithTag("explo").GetComponent("explosion_manager");
		}
		tank_cur_hp = tank_hp;
		dead = false;
		weapon_type = 0;
		// Uses the same tier rule as change_weapon_type, here for weapon 0.
		if (player_data_ingame.player_direct_count != null)
		{
			if (player_data_ingame.player_direct_count[2] > 0)
			{
				weapon_paid_type = 2;
			}
			else if (player_data_ingame.player_direct_count[1] > 0)
			{
				weapon_paid_type = 1;
			}
			else
			{
				weapon_paid_type = 0;
			}
		}
		tank_weapon_fire.transform.parent = paoguan.transform;
		tank_fire_effect.transform.parent = paoguan.transform;
		paotai_pos = paotai.transform.localPosition;
		// Only the owner takes stats from player_data. Remote copies keep inspector values plus
		// the armor from setup_tank.
		if (((uLink.NetworkView)GetComponent(typeof(uLink.NetworkView))).isMine)
		{
			tank_data_setup();
		}
		yield return new WaitForSeconds(0.2f);
		if (pos_manager.pos != null)
		{
			// With int arguments, Random.Range excludes the upper bound, so the index runs from 0
			// to Length-1. pos and rot are read as parallel arrays.
			int pos_id = UnityEngine.Random.Range(0, pos_manager.pos.Length);
			reborn(pos_manager.pos[pos_id], pos_manager.rot[pos_id]);
		}
	}

	public virtual void Update()
	{
		// While dead, all wheels are braked with no motor torque and dead_time counts down.
		// Returning early also freezes the reload countdown and movement.
		if (dead)
		{
			wheel_collider_fl.brakeTorque = tank_brake;
			wheel_collider_fr.brakeTorque = tank_brake;
			wheel_collider_bl.brakeTorque = tank_brake;
			wheel_collider_br.brakeTorque = tank_brake;
			wheel_collider_fl.motorTorque = 0;
			wheel_collider_fr.motorTorque = 0;
			wheel_collider_bl.motorTorque = 0;
			wheel_collider_br.motorTorque = 0;
			if (dead_time > 0)
			{
				dead_time -= Time.deltaTime;
			}
			return;
		}
		if (reload_time > 0)
		{
			reload_time -= Time.deltaTime;
		}
		// Eases paotai back at a rate of deltaTime*12. At 60 fps that closes about 0.2 of the gap
		// each frame.
		paotai.transform.localPosition = Vector3.Lerp(paotai.transform.localPosition, paotai_pos, Time.deltaTime * 12);
		tank_physic_speed = rigidbody.velocity.magnitude;
		move_dir = move_dir.normalized;
		aim_dir = aim_dir.normalized;
		if (move)
		{
			if (camera_player)
			{
				// Maps input from camera space to world space, then into hull space. Without
				// camera_player, tank_dir keeps its last value.
				tank_dir = camera_player.transform.TransformDirection(move_dir);
				tank_dir = transform.InverseTransformDirection(tank_dir);
			}
			tank_dir = tank_dir.normalized;
			tank_dir_dot = Vector3.Dot(tank_dir, Vector3.forward);
			// A dot product of -0.5 or less means the input is at least 120 degrees from hull
			// forward. Straight back gives -1 and reverses. Sideways gives 0, which drives forward
			// while steering.
			if (!(tank_dir_dot <= -0.5f))
			{
				back = false;
			}
			else
			{
				back = true;
			}
			if (back)
			{
				// Throttle eases toward -1 or 1 at deltaTime*11, about 0.18 of the gap per frame
				// at 60 fps.
				tank_cur_speed = Mathf.Lerp(tank_cur_speed, -1, Time.deltaTime * 11);
			}
			else
			{
				tank_cur_speed = Mathf.Lerp(tank_cur_speed, 1, Time.deltaTime * 11);
			}
		}
		else
		{
			tank_cur_speed = Mathf.Lerp(tank_cur_speed, 0, Time.deltaTime * 11);
			tank_dir = Vector3.zero;
		}
		// Below an absolute throttle of 0.2, all four wheels brake instead of driving.
		if (Mathf.Abs(tank_cur_speed) > 0.2f)
		{
			// Only the back wheels steer, with the sign flipped. For example, tank_dir.x 1 with
			// tank_rot 30 gives -30.
			wheel_collider_bl.steerAngle = -tank_dir.x * tank_rot;
			wheel_collider_br.steerAngle = -tank_dir.x * tank_rot;
			// Torque shrinks as measured speed nears tank_speed and flips sign above it. For
			// example, turbo 100, throttle 1, tank_speed 10 and speed 4 give 600.
			turbo_speed = tank_turbo * tank_cur_speed * (tank_speed - tank_physic_speed);
			wheel_collider_fl.motorTorque = turbo_speed;
			wheel_collider_fr.motorTorque = turbo_speed;
			wheel_collider_bl.motorTorque = turbo_speed;
			wheel_collider_br.motorTorque = turbo_speed;
			wheel_collider_fl.brakeTorque = 0;
			wheel_collider_fr.brakeTorque = 0;
			wheel_collider_bl.brakeTorque = 0;
			wheel_collider_br.brakeTorque = 0;
		}
		else
		{
			wheel_collider_fl.brakeTorque = tank_brake;
			wheel_collider_fr.brakeTorque = tank_brake;
			wheel_collider_bl.brakeTorque = tank_brake;
			wheel_collider_br.brakeTorque = tank_brake;
		}
		if (lvdai_dir == 0)
		{
			// Scroll distance follows speed and throttle, so the texture runs backward in reverse.
			float offset_x = lvdai.renderer.material.mainTextureOffset.x + tank_physic_speed * Time.deltaTime * 0.1f * tank_cur_speed * lvdai_speed;
			Vector2 offset = lvdai.renderer.material.mainTextureOffset;
			offset.x = offset_x;
			lvdai.renderer.material.mainTextureOffset = offset;
		}
		else
		{
			float offset_y = lvdai.renderer.material.mainTextureOffset.y + tank_physic_speed * Time.deltaTime * 0.1f * tank_cur_speed * lvdai_speed;
			Vector2 offset = lvdai.renderer.material.mainTextureOffset;
			offset.y = offset_y;
			lvdai.renderer.material.mainTextureOffset = offset;
		}
		// Emission is 40 at tank_speed and proportional below it. It needs both the fl and br
		// wheels grounded.
		if (wheel_collider_fl.isGrounded && wheel_collider_br.isGrounded)
		{
			tank_run_smoke.maxEmission = tank_physic_speed / tank_speed * 40;
		}
		else
		{
			tank_run_smoke.maxEmission = 0;
		}
		// Positive only when (tank_cur_hp+0.1)/tank_hp is under 0.7. For example, 20 of 100 hp
		// gives (0.7-0.201)*30, about 15.
		tank_damage_smoke.maxEmission = (0.7f - (tank_cur_hp + 0.1f) / tank_hp) * 30;
		// Pitch drifts slowly toward the absolute throttle, capped at 0.9.
		audio.pitch = Mathf.Lerp(audio.pitch, Mathf.Clamp(Mathf.Abs(tank_cur_speed), 0, 0.9f), Time.deltaTime * 0.5f);
	}

	public virtual void LateUpdate()
	{
		if (!dead)
		{
			// Adds a constant 30000 downward force on top of gravity while alive.
			rigidbody.AddForce(-Vector3.up * 30000);
		}
	}

	/// <summary>
	/// Each physics step rotates by 20 times the misalignment, so the step shrinks as the aim
	/// converges. paoguan settles where cam_dir.z equals -0.07.
	/// </summary>
	public virtual void FixedUpdate()
	{
		if (camera_player)
		{
			cam_dir = paotai.transform.InverseTransformDirection(camera_player.transform.forward);
			paotai.transform.Rotate(new Vector3(0, 0, cam_dir.x) * 20);
			cam_dir = paoguan.transform.InverseTransformDirection(camera_player.transform.forward);
			paoguan.transform.Rotate(new Vector3(-cam_dir.z - 0.07f, 0, 0) * 20);
		}
	}

	/// <summary>
	/// Cycles weapon 0 to 1 to 2 and back to 0, skipping 2 when all three nuke counts are 0 or
	/// less. Weapon 1 is always reachable, falling back to tier 3. Switching also restarts
	/// reload_time.
	/// </summary>
	public virtual void change_weapon_type()
	{
		if (weapon_type < 2)
		{
			weapon_type++;
			if (weapon_type == 2 && player_data_ingame.player_nuke_count[2] <= 0 && player_data_ingame.player_nuke_count[1] <= 0 && player_data_ingame.player_nuke_count[0] <= 0)
			{
				weapon_type = 0;
			}
		}
		else
		{
			weapon_type = 0;
		}
		if (weapon_type == 0)
		{
			if (player_data_ingame.player_direct_count[2] > 0)
			{
				weapon_paid_type = 2;
			}
			else if (player_data_ingame.player_direct_count[1] > 0)
			{
				weapon_paid_type = 1;
			}
			else
			{
				weapon_paid_type = 0;
			}
		}
		else if (weapon_type == 1)
		{
			if (player_data_ingame.player_bomb_count[2] > 0)
			{
				weapon_paid_type = 5;
			}
			else if (player_data_ingame.player_bomb_count[1] > 0)
			{
				weapon_paid_type = 4;
			}
			else
			{
				weapon_paid_type = 3;
			}
		}
		else if (weapon_type == 2)
		{
			if (player_data_ingame.player_nuke_count[2] > 0)
			{
				weapon_paid_type = 8;
			}
			else if (player_data_ingame.player_nuke_count[1] > 0)
			{
				weapon_paid_type = 7;
			}
			else
			{
				weapon_paid_type = 6;
			}
		}
		if (weapon_paid_type >= 6)
		{
			reload_time = player_data.wot_nuke_reload_time;
		}
		else
		{
			reload_time = tank_reload_time;
		}
	}

	/// <summary>
	/// Owner-side coroutine. It does nothing while dead or reloading. It sets the reload before
	/// spawning, so repeated calls in the same frame fire once.
	/// </summary>
	public virtual IEnumerator tank_fire()
	{
		if (!dead && !(reload_time > 0))
		{
			if (weapon_paid_type >= 6)
			{
				reload_time = player_data.wot_nuke_reload_time;
			}
			else
			{
				reload_time = tank_reload_time;
			}
			StartCoroutine(fire_effect());
			GameObject clone_paodan = null;
			if (weapon_type == 0)
			{
				// The templates are scene objects whose current transform gives the muzzle pose.
				// Each clone is detached, activated and pushed along -up of paoguan.
				clone_paodan = (GameObject)UnityEngine.Object.Instantiate(paodan_hit, paodan_hit.transform.position, paodan_hit.transform.rotation);
			}
			else if (weapon_type == 1)
			{
				clone_paodan = (GameObject)UnityEngine.Object.Instantiate(paodan_bomb, paodan_bomb.transform.position, paodan_bomb.transform.rotation);
			}
			else if (weapon_type == 2)
			{
				clone_paodan = (GameObject)UnityEngine.Object.Instantiate(paodan_nuke, paodan_nuke.transform.position, paodan_nuke.transform.rotation);
			}
			clone_paodan.transform.parent = null;
			clone_paodan.SetActive(true);
			clone_paodan.rigidbody.AddForce(-paoguan.transform.up * tank_shootrange);
			((uLink.NetworkView)GetComponent(typeof(uLink.NetworkView))).RPC("tank_fire_rpc", uLink.RPCMode.Others, paodan_hit.transform.position, paoguan.transform.up, weapon_type);
			// Takes one from the tier just used. Tiers 0 and 3 cost nothing, and every nuke tier
			// counts toward used_nuke_gem.
			if (weapon_paid_type == 1)
			{
				player_data_ingame.player_direct_count[1] = player_data_ingame.player_direct_count[1] - 1;
				player_data_ingame.used_direct_coin++;
			}
			else if (weapon_paid_type == 2)
			{
				player_data_ingame.player_direct_count[2] = player_data_ingame.player_direct_count[2] - 1;
				player_data_ingame.used_direct_gem++;
			}
			else if (weapon_paid_type == 4)
			{
				player_data_ingame.player_bomb_count[1] = player_data_ingame.player_bomb_count[1] - 1;
				player_data_ingame.used_bomb_coin++;
			}
			else if (weapon_paid_type == 5)
			{
				player_data_ingame.player_bomb_count[2] = player_data_ingame.player_bomb_count[2] - 1;
				player_data_ingame.used_bomb_gem++;
			}
			else if (weapon_paid_type == 6)
			{
				player_data_ingame.player_nuke_count[0] = player_data_ingame.player_nuke_count[0] - 1;
				player_data_ingame.used_nuke_gem++;
			}
			else if (weapon_paid_type == 7)
			{
				player_data_ingame.player_nuke_count[1] = player_data_ingame.player_nuke_count[1] - 1;
				player_data_ingame.used_nuke_gem++;
			}
			else if (weapon_paid_type == 8)
			{
				player_data_ingame.player_nuke_count[2] = player_data_ingame.player_nuke_count[2] - 1;
				player_data_ingame.used_nuke_gem++;
			}
			// After 0.1 s the tier is re-picked because a count may have hit zero. With no nukes
			// left, change_weapon_type moves to weapon 0 and swaps in tank_reload_time.
			yield return new WaitForSeconds(0.1f);
			if (weapon_type == 0)
			{
				if (player_data_ingame.player_direct_count[2] > 0)
				{
					weapon_paid_type = 2;
				}
				else if (player_data_ingame.player_direct_count[1] > 0)
				{
					weapon_paid_type = 1;
				}
				else
				{
					weapon_paid_type = 0;
				}
			}
			else if (weapon_type == 1)
			{
				if (player_data_ingame.player_bomb_count[2] > 0)
				{
					weapon_paid_type = 5;
				}
				else if (player_data_ingame.player_bomb_count[1] > 0)
				{
					weapon_paid_type = 4;
				}
				else
				{
					weapon_paid_type = 3;
				}
			}
			else if (weapon_type == 2)
			{
				if (player_data_ingame.player_nuke_count[2] > 0)
				{
					weapon_paid_type = 8;
				}
				else if (player_data_ingame.player_nuke_count[1] > 0)
				{
					weapon_paid_type = 7;
				}
				else if (player_data_ingame.player_nuke_count[0] > 0)
				{
					weapon_paid_type = 6;
				}
				else
				{
					change_weapon_type();
				}
			}
		}
	}

	/// <summary>
	/// Runs on remote copies. It spawns the shell from the sender's position and direction, using
	/// paodan_hit's rotation for every type, and changes no stock or reload state.
	/// </summary>
	[RPC]
	public virtual void tank_fire_rpc(Vector3 pos_in, Vector3 paoguan_dir_in, int type_in)
	{
		StartCoroutine(fire_effect());
		GameObject clone_paodan = null;
		if (type_in == 0)
		{
			clone_paodan = (GameObject)UnityEngine.Object.Instantiate(paodan_hit, pos_in, paodan_hit.transform.rotation);
		}
		else if (type_in == 1)
		{
			clone_paodan = (GameObject)UnityEngine.Object.Instantiate(paodan_bomb, pos_in, paodan_hit.transform.rotation);
		}
		else if (type_in == 2)
		{
			clone_paodan = (GameObject)UnityEngine.Object.Instantiate(paodan_nuke, pos_in, paodan_hit.transform.rotation);
		}
		clone_paodan.transform.parent = null;
		clone_paodan.SetActive(true);
		clone_paodan.rigidbody.AddForce(-paoguan_dir_in * tank_shootrange);
	}

	/// <summary>
	/// Plays the sound, kicks paotai 0.7 along its up axis and shows the flash at scale 3. After
	/// 0.04 s it pulls camera_player back 5 units and hides the flash.
	/// </summary>
	public virtual IEnumerator fire_effect()
	{
		tank_weapon_fire.audio.Play();
		paotai.transform.position += paotai.transform.up * 0.7f;
		tank_weapon_fire.transform.localScale = new Vector3(3, 3, 3);
		tank_fire_effect.Emit();
		tank_fire_smoke.Emit();
		yield return new WaitForSeconds(0.04f);
		if (camera_player)
		{
			camera_player.transform.position -= camera_player.transform.forward * 5;
		}
		tank_weapon_fire.transform.localScale = Vector3.zero;
	}

	[RPC]
	public virtual void get_damage(int damage_in, string enemy_name_in, int ememy_id_in, int paid_type_in)
	{
		// Hits on a tank already at 0 hp or below are ignored, so the attacker of the first lethal
		// hit is kept for the kill message.
		if (tank_cur_hp > 0)
		{
			tank_cur_hp -= damage_in;
			enemy_name = enemy_name_in;
			enemy_id = ememy_id_in;
			enemy_paid_weapon_type = paid_type_in;
			print("get damage " + damage_in + "   enemy name: " + enemy_name_in);
		}
	}

	/// <summary>
	/// Polled every 0.1 s. In order, it detects death, respawns the owner, clears a stale dead
	/// flag, then applies the fall check.
	/// </summary>
	public virtual void check_state()
	{
		if (tank_cur_hp <= 0 && !dead)
		{
			// Only the owner counts the death and broadcasts the message. Every copy plays the
			// death visuals below.
			if (((uLink.NetworkView)GetComponent(typeof(uLink.NetworkView))).isMine)
			{
				player_dead++;
				// When the attacker name equals the own name, a self-kill message is sent instead.
				if (enemy_name != player_name)
				{
					((uLink.NetworkView)GameObject.Find("ui_Camera").GetComponent(typeof(uLink.NetworkView))).RPC("update_info", uLink.RPCMode.All, enemy_name + "  KILLED  " + player_name + "  WITH  ", enemy_paid_weapon_type);
				}
				else
				{
					((uLink.NetworkView)GameObject.Find("ui_Camera").GetComponent(typeof(uLink.NetworkView))).RPC("update_info", uLink.RPCMode.All, player_name + "  KILLED HIMSELF!", enemy_paid_weapon_type);
				}
			}
			dead = true;
			tank_damage_smoke.maxEmission = 0;
			tank_run_smoke.maxEmission = 0;
			audio.pitch = 0;
			explosion_manager.do_dead(transform.position, transform.rotation);
			tank_body.SetActive(false);
			tank_feixu.SetActive(true);
			dead_smoke.emit = true;
			dead_time = tank_dead_time;
			StartCoroutine(dead_smoke_off());
		}
		// Only the owner respawns, once dead_time reaches 0 or less.
		if (((uLink.NetworkView)GetComponent(typeof(uLink.NetworkView))).isMine && !(dead_time > 0) && dead && tank_cur_hp <= 0)
		{
			int pos_id = UnityEngine.Random.Range(0, pos_manager.pos.Length);
			reborn(pos_manager.pos[pos_id], pos_manager.rot[pos_id]);
		}
		// Clears the dead state whenever hp is positive again but dead is still set.
		if (tank_cur_hp > 0 && dead)
		{
			dead = false;
			tank_body.SetActive(true);
			tank_feixu.SetActive(false);
		}
		// At y -320 or lower, hp drops by 999999 and the fall is recorded as a self-kill with type
		// 10. The next poll then handles the death.
		if (!(transform.position.y > -320))
		{
			tank_cur_hp -= 999999;
			enemy_paid_weapon_type = 10;
			enemy_name = player_name;
		}
	}

	public virtual IEnumerator dead_smoke_off()
	{
		// Stops the smoke after 70% of tank_dead_time, before the respawn.
		yield return new WaitForSeconds(tank_dead_time * 0.7f);
		dead_smoke.emit = false;
	}

	public virtual void reborn(Vector3 pos, Quaternion rot)
	{
		// Integer Random.Range gives x and z offsets from -12 to 11, plus 4 upward.
		transform.position = pos + new Vector3(UnityEngine.Random.Range(-12, 12), 4, UnityEngine.Random.Range(-12, 12));
		transform.rotation = rot;
		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.velocity = Vector3.zero;
		tank_cur_hp = tank_hp;
		dead = false;
		tank_body.SetActive(true);
		tank_feixu.SetActive(false);
	}

	[RPC]
	public virtual void setup_tank(string grounp_in, string name_in, int id_in, int armor_in)
	{
		// tank_hp takes the armor value, but tank_cur_hp is left unchanged.
		player_name = name_in;
		player_id = id_in;
		tank_hp = armor_in;
		GameObject grounp = GameObject.Find(grounp_in);
		if (grounp)
		{
			transform.parent = grounp.transform;
		}
		// Only the owner announces entry, with type 9.
		if (((uLink.NetworkView)GetComponent(typeof(uLink.NetworkView))).isMine)
		{
			((uLink.NetworkView)GameObject.Find("ui_Camera").GetComponent(typeof(uLink.NetworkView))).RPC("update_info", uLink.RPCMode.All, player_name + " ENTERED GAME!", 9);
		}
	}

	public virtual void sniper_mode(bool on_off)
	{
		if (on_off)
		{
			// Both the camera component and its object are toggled together.
			camera_aim.camera.enabled = true;
			camera_aim.SetActive(true);
		}
		else
		{
			camera_aim.camera.enabled = false;
			camera_aim.SetActive(false);
		}
	}

	public virtual void tank_data_setup()
	{
		// The owner's stats come from player_data. Damage values are truncated to int.
		tank_speed = player_data.final_speed;
		tank_hp = (int)player_data.final_armor;
		tank_reload_time = player_data.final_reload;
		tank_dead_time = player_data.wot_dead_time;
		tank_cur_hp = tank_hp;
		weapon_con.hit_damage = (int)player_data.final_damage;
		// For example, final_damage 40 gives 40 for hit damage, 26 for bomb and 132 for nuke.
		weapon_con.bomb_damage = (int)(player_data.final_damage * 0.65f);
		weapon_con.nuke_damage = (int)(player_data.final_damage * 3.3f);
	}

	public virtual void Main()
	{
		// Once Main runs, check_state first fires after 1 s and then every 0.1 s.
		InvokeRepeating("check_state", 1, 0.1f);
	}
}
