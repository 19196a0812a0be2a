/*
 * Keeps a tank in step across peers with uLink: the owning peer writes its pose, the tank_paotai
 * and tank_paoguan rotations, hit points, score and deaths, and other peers read them into fields
 * that Update eases toward. Start seeds these fields from the live state, so a copy has its own
 * pose to ease toward until the first packet arrives.
 */
using System;
using UnityEngine;
using uLink;

[Serializable]
public class tank_net_syc : MonoBehaviour {
	public tank_con tank_con;

	public Vector3 tank_pos;

	public Quaternion tank_rot;

	public Quaternion tank_paotai_rot;

	public Quaternion tank_paoguan_rot;

	public int tank_cur_hp;

	public int player_score;

	public int player_dead;

	public GameObject tank_paotai;

	public GameObject tank_paoguan;

	public uLink.NetworkView networkView_cache;

	public virtual void Awake() {
		lod_con lod_con = (lod_con)gameObject.GetComponent("lod_con");
		tank_paotai = lod_con.tank_paotai;
		tank_paoguan = lod_con.tank_paoguan;
	}

	public virtual void Start() {
		// Only copies not owned by this peer get drag and angular drag of 0.7.
		if (!networkView_cache.isMine) {
			rigidbody.drag = 0.7f;
			rigidbody.angularDrag = 0.7f;
		}
		tank_pos = transform.position;
		tank_rot = transform.rotation;
		tank_paotai_rot = tank_paotai.transform.rotation;
		tank_paoguan_rot = tank_paoguan.transform.rotation;
		tank_cur_hp = tank_con.tank_cur_hp;
		player_score = tank_con.player_score;
		player_dead = tank_con.player_dead;
	}

	public virtual void uLink_OnSerializeNetworkView(uLink.BitStream stream, uLink.NetworkMessageInfo info) {
		if (stream.isWriting) {
			tank_pos = transform.position;
			tank_rot = transform.rotation;
			tank_paotai_rot = tank_paotai.transform.rotation;
			tank_paoguan_rot = tank_paoguan.transform.rotation;
			tank_cur_hp = tank_con.tank_cur_hp;
			player_score = tank_con.player_score;
			player_dead = tank_con.player_dead;
			stream.Serialize(ref tank_pos);
			stream.Serialize(ref tank_rot);
			stream.Serialize(ref tank_paotai_rot);
			stream.Serialize(ref tank_paoguan_rot);
			stream.Serialize(ref tank_cur_hp);
			stream.Serialize(ref player_score);
			stream.Serialize(ref player_dead);
		} else {
			// The read order and types must match the write branch exactly, or each value lands in
			// the wrong field.
			stream.Serialize(ref tank_pos);
			stream.Serialize(ref tank_rot);
			stream.Serialize(ref tank_paotai_rot);
			stream.Serialize(ref tank_paoguan_rot);
			stream.Serialize(ref tank_cur_hp);
			stream.Serialize(ref player_score);
			stream.Serialize(ref player_dead);
		}
	}

	public virtual void Update() {
		if (!networkView_cache.isMine && uLink.Network.peerType != uLink.NetworkPeerType.Disconnected) {
			// While tank_con.dead is set and dead_time is below 1, the pose is snapped to the
			// received values instead of being eased.
			if (tank_con.dead_time >= 1 || !tank_con.dead) {
				// Each frame this covers a fixed share of the remaining gap, Time.deltaTime times
				// 4; at 60 fps that is about 0.067 of it, so the motion slows as it nears the
				// target.
				transform.position = Vector3.Lerp(transform.position, tank_pos, Time.deltaTime * 4);
				transform.rotation = Quaternion.Lerp(transform.rotation, tank_rot, Time.deltaTime * 5);
			} else {
				transform.position = tank_pos;
				transform.rotation = tank_rot;
			}
			tank_paotai.transform.rotation = Quaternion.Lerp(tank_paotai.transform.rotation, tank_paotai_rot, Time.deltaTime * 5);
			tank_paoguan.transform.rotation = Quaternion.Lerp(tank_paoguan.transform.rotation, tank_paoguan_rot, Time.deltaTime * 5);
			// Received hit points, score and deaths are written into tank_con every frame,
			// replacing any values changed locally.
			tank_con.tank_cur_hp = tank_cur_hp;
			tank_con.player_score = player_score;
			tank_con.player_dead = player_dead;
		}
	}
}
