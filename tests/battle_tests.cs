/*
 * Drives a hosted match through the test host and checks the tank, camera, HUD and network state
 * that result. Every test starts from the shared battle helper, which taps through the garage to
 * host a match and returns the local tank's tank_con. The tests then advance simulated time with
 * host.run and feed touches, axes, keys and taps through host.act and host.tap. battle_tests
 * covers hosting and spawn stats, battle_drive_tests touch and desktop controls, battle_fire_tests
 * shooting and paid ammo, and battle_other_tests damage, kills, falls, map markers and far models.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class battle_tests
{
	// Hosts a match from the garage: a new player's, or the one that the test has opened.
	public static tank_con battle(string mode = "button_deathmatch", bool new_player = true)
	{
		// Passing new_player false skips play.garage, so player_data a test changed after opening
		// the garage itself, such as ammo or graphic level, is kept for the match.
		if (new_player) play.garage();
		// Each tap is asserted with its button name as the failure message and followed by 0.2 s
		// of simulated time; mode picks the game type button between battle and host.
		foreach (string b in new[] { "button_battle", mode, "button_host" }) { Assert.True(host.tap(b), b); host.run(0.2f); }
		Assert.True(play.at("test_tank3", 2));
		// The match scene test_tank3 must load first, then play.until keeps checking up to the 4
		// second limit until a tank_con appears under cam_con.
		Assert.True(play.until(() => host.find("cam_con.tank_con") != null, 4));
		return host.find("cam_con.tank_con").GetComponent<tank_con>();
	}

	[Fact]
	public void J25_hosting_starts_a_server_registers_the_game_and_spawns_the_tank()
	{
		tank_con t = battle();
		// Hosting leaves this process as the uLink server with exactly one entry in the master
		// server's list under the master address and port 23466; Single fails on none or two.
		Assert.True(uLink.Network.isServer);
		uLink.HostData game = uLink.MasterServer.games[uLink.MasterServer.ipAddress + ":23466"].Single();
		// The entry's comment is the player's back_id followed by /0, and its game type is the
		// chosen mode with a wot_ prefix.
		Assert.Equal(player_data.back_id + "/0", game.comment);
		Assert.Equal("wot_deathmatch", game.gameType);
		Assert.NotNull(Terrain.activeTerrain);
		// The spawned tank must be owned by this peer through its network view and carry the
		// player's garage name.
		Assert.True(t.GetComponent<uLink.NetworkView>().isMine);
		Assert.Equal(player_data.player_name, t.player_name);
		Assert.True(host.find("fire_button").guiTexture.enabled);
		// Either log line counts as a successful host.
		Assert.Contains(Engine.output, l => l.Contains("ENTERED GAME") || l.Contains("server_initialized!"));
	}

	[Fact]
	public void J26_the_tank_takes_the_garage_stats_and_spawns_at_a_spawn_point()
	{
		tank_con t = battle();
		host.run(1);
		// Garage stats carry over into the tank; the int casts truncate final_armor and
		// final_damage to match the integer hp and hit damage fields.
		Assert.Equal((int)player_data.final_armor, t.tank_hp);
		Assert.Equal(player_data.final_speed, t.tank_speed);
		Assert.Equal(player_data.final_reload, t.tank_reload_time);
		Assert.Equal(player_data.wot_dead_time, t.tank_dead_time);
		Assert.Equal((int)player_data.final_damage, t.weapon_con.hit_damage);
		// Slot 0 of the in-game direct ammo counts is expected at 999999999, while slot 2 tracks
		// gem ammo bought in the garage, as J28 shows.
		Assert.Equal(999999999, player_data_ingame.player_direct_count[0]);
		// Spawn is checked on the ground plane only: x and z must lie within 18 units of some
		// pos_manager point, and y between 0.9 and 6 after one simulated second.
		Assert.Contains(pos_manager.pos, p => Vector3.Distance(new Vector3(p.x, 0, p.z), new Vector3(t.transform.position.x, 0, t.transform.position.z)) < 18);
		Assert.InRange(t.transform.position.y, 0.9f, 6);
	}
}

public class battle_drive_tests
{
	[Fact]
	public void J27_touches_drive_aim_zoom_and_the_turret_follows_the_camera()
	{
		tank_con t = battle_tests.battle();
		cam_con c = host.find("cam_con").GetComponent<cam_con>();
		// 1.5 s lets the tank settle before its starting position and heading are recorded.
		host.run(1.5f);
		Vector3 start = t.transform.position, heading = t.transform.forward;
		Vector3 yaw = c.transform.forward, turret = t.paotai.transform.up;
		// The first swipe drives. A right turn shows as positive y in the cross product of old and
		// new forward: heading (0,0,1) turned to (1,0,0) gives Cross = (0,1,0), y 1 above 0.1.
		host.act("swipe 300 200 400 400 2");
		Assert.True(Vector3.Distance(start, t.transform.position) > 3, "moved " + Vector3.Distance(start, t.transform.position));
		Assert.True(Vector3.Cross(heading, t.transform.forward).y > 0.1f, "turned right");
		// Driving must scroll the lvdai material's texture offset away from zero.
		Assert.NotEqual(0f, t.lvdai.renderer.material.mainTextureOffset.x);
		// The second swipe turns the camera; the test waits a further second before comparing the
		// turret's up vector, so the turret may follow the camera gradually.
		host.act("swipe 1000 400 1200 400 2");
		Assert.True(Vector3.Distance(yaw, c.transform.forward) > 0.3f);
		host.run(1);
		Assert.True(Vector3.Distance(turret, t.paotai.transform.up) > 0.3f);
		// Aim mode disables the cam_con camera and activates camera_aim, which must look along
		// -paoguan.up within a dot of 0.99, about 8 degrees, and mark_sys must cache that camera;
		// tapping aim again restores both.
		Assert.True(host.tap("aim_button"));
		host.run(1);
		Assert.False(c.camera.enabled);
		Assert.True(t.camera_aim.activeInHierarchy);
		Assert.Same(t.camera_aim.camera, c.mark_sys.camera_cache);
		Assert.True(Vector3.Dot(t.camera_aim.transform.forward, -t.paoguan.transform.up) > 0.99f);
		Assert.True(host.tap("aim_button"));
		host.run(1);
		Assert.True(c.camera.enabled);
		Assert.Same(c.camera, c.mark_sys.camera_cache);
	}

	[Fact]
	public void J27_desktop_keys_and_mouse_drive_fire_change_and_zoom()
	{
		tank_con t = battle_tests.battle();
		// WindowsPlayer switches the game to desktop input; both axes are held for two simulated
		// seconds and then set back to 0 so they stop feeding input.
		Application.platform = RuntimePlatform.WindowsPlayer;
		cam_con c = host.find("cam_con").GetComponent<cam_con>();
		host.run(1.5f);
		Vector3 start = t.transform.position, heading = t.transform.forward;
		host.act("axis Vertical 1");
		host.act("axis Horizontal 1");
		host.run(2);
		host.act("axis Vertical 0");
		host.act("axis Horizontal 0");
		Assert.True(Vector3.Distance(start, t.transform.position) > 3);
		Assert.True(Vector3.Cross(heading, t.transform.forward).y > 0.1f, "turned right");
		Vector3 yaw = c.transform.forward;
		// Twenty Mouse X steps of 1 must swing the camera's forward by more than 0.3 in vector
		// distance.
		for (int i = 0; i < 20; i++) host.act("axis Mouse X 1");
		Assert.True(Vector3.Distance(yaw, c.transform.forward) > 0.3f);
		// Space fires and starts the reload countdown, left alt sets weapon_type 1, and holding
		// mouse button 1 enters aim mode until it is released.
		host.act("key space");
		Assert.True(t.reload_time > 0);
		host.act("key left alt");
		Assert.Equal(1, t.weapon_type);
		host.act("hold mouse 1");
		host.run(1);
		Assert.False(c.camera.enabled);
		host.act("release mouse 1");
		host.run(1);
		Assert.True(c.camera.enabled);
	}
}

public class battle_fire_tests
{
	[Fact]
	public void J28_firing_reloads_launches_the_shell_and_counts_paid_ammo()
	{
		// One gem direct shell is given after opening the garage and kept by new_player false;
		// weapon_paid_type 2 is the expected selection for it.
		play.garage();
		player_data.direct_ammo_gem[0] = 1;
		tank_con t = battle_tests.battle("button_deathmatch", false);
		host.run(1);
		Assert.Equal(2, t.weapon_paid_type);
		// One shot uses it up: used_direct_gem counts 1, slot 2 drops to 0, reload starts and
		// exactly one active paodan_hit clone exists.
		Assert.True(host.tap("fire_button"));
		Assert.Equal(1, player_data_ingame.used_direct_gem);
		Assert.Equal(0, player_data_ingame.player_direct_count[2]);
		Assert.True(t.reload_time > 0);
		Assert.Single(Engine.objects, o => o.name == "paodan_hit(Clone)" && o.activeInHierarchy);
		// With the paid shell gone, weapon_paid_type falls back to 0 within 0.2 s; change_button
		// then moves to weapon_type 1 with paid type 3, and back to 0.
		host.run(0.2f);
		Assert.Equal(0, t.weapon_paid_type);
		Assert.True(host.tap("change_button"));
		Assert.Equal(1, t.weapon_type);
		Assert.Equal(3, t.weapon_paid_type);
		Assert.True(host.tap("change_button"));
		Assert.Equal(0, t.weapon_type);
	}
}

public class battle_other_tests
{
	[Fact]
	public void J29_J31_a_shell_damages_another_players_tank_scores_the_kill_and_the_copy_follows()
	{
		tank_con t = battle_tests.battle();
		// invert_y is fixed before the vertical swipe so the swipe's aim change has a known
		// direction.
		player_data.invert_y = 1;
		host.act("swipe 1000 400 1000 300 1");
		host.run(1);
		// join returns two tank_con objects for one player, within 0.5 units of each other; index
		// 1 takes the hit and index 0, the copy, must match its hp 0.2 s later.
		tank_con[] enemy = host.join("enemy");
		Assert.True(Vector3.Distance(enemy[0].transform.position, enemy[1].transform.position) < 0.5f);
		int hp = enemy[1].tank_cur_hp;
		Assert.True(host.tap("fire_button"));
		Assert.True(play.until(() => enemy[1].tank_cur_hp < hp, 2));
		// The hit must be logged with the shooter's name, and player 2's game must receive
		// tank_fire_rpc and do_effect_rpc.
		Assert.Contains(Engine.output, l => l.Contains("get damage") && l.Contains("enemy name: tester"));
		Assert.Contains(Engine.output, l => l.StartsWith("player 2's game: tank_fire_rpc"));
		Assert.Contains(Engine.output, l => l.StartsWith("player 2's game: do_effect_rpc"));
		host.run(0.2f);
		Assert.Equal(enemy[1].tank_cur_hp, enemy[0].tank_cur_hp);
		// With hp 1 the next hit is fatal; after waiting up to 10 s for reload, the kill scores 1,
		// the copy dies with player_dead 1 and tank_feixu shows. The double spaces belong to the
		// expected feed text.
		enemy[1].tank_cur_hp = 1;
		Assert.True(play.until(() => t.reload_time <= 0, 10));
		Assert.True(host.tap("fire_button"));
		Assert.True(play.until(() => t.player_score == 1, 2));
		Assert.True(play.until(() => enemy[0].dead, 1));
		Assert.True(play.until(() => enemy[0].player_dead == 1, 1));
		Assert.True(enemy[0].tank_feixu.activeInHierarchy);
		Assert.Equal("tester  KILLED  enemy  WITH  ", play.text("text_info01"));
	}

	[Fact]
	public void J30_falling_off_the_map_kills_the_tank_and_it_respawns_after_its_dead_time()
	{
		tank_con t = battle_tests.battle();
		host.run(1.5f);
		// x -2100 is off the map, so the tank must die within 8 s, credited as a self kill.
		t.transform.position = new Vector3(-2100, 5, 0);
		Assert.True(play.until(() => t.dead, 8));
		Assert.Equal("tester  KILLED HIMSELF!", play.text("text_info01"));
		Assert.True(t.tank_feixu.activeInHierarchy);
		Assert.False(t.tank_body.activeInHierarchy);
		// Waiting one second less than tank_dead_time keeps it dead; within the next 2 s it must
		// respawn with full hp at a spawn point, checked on x and z as in J26.
		host.run(t.tank_dead_time - 1);
		Assert.True(t.dead);
		Assert.True(play.until(() => !t.dead, 2));
		Assert.Equal(t.tank_hp, t.tank_cur_hp);
		Assert.Contains(pos_manager.pos, p => Vector3.Distance(new Vector3(p.x, 0, p.z), new Vector3(t.transform.position.x, 0, t.transform.position.z)) < 18);
	}

	[Fact]
	public void J41_markers_label_enemies_and_allies_in_view()
	{
		tank_con t = battle_tests.battle("button_teamfight");
		host.run(1.5f);
		host.join("friend", "grounp_01");
		host.join("foe", "grounp_02", 25);
		host.run(1);
		mark_sys m = host.find("mark_sys").GetComponent<mark_sys>();
		// Slots are found by name since mark_sys keeps its own order; the foe is labelled TANK 1
		// rather than its name, the friend by its name, and tester holds no ally slot.
		int foe = System.Array.FindIndex(m.enemy_name_all, n => n == "foe");
		Assert.Equal("TANK 1", m.enemy_tank_textmesh[foe].text);
		Assert.NotEqual(Vector3.zero, m.target_point_all[foe].transform.localPosition);
		int friend = System.Array.FindIndex(m.player_name_all, n => n == "friend");
		Assert.Equal("friend", m.player_name_textmesh[friend].text);
		Assert.NotEqual(Vector3.zero, m.player_target_point_all[friend].transform.localPosition);
		Assert.DoesNotContain("tester", m.player_name_all);
		Assert.True(host.tap("aim_button"));
		host.run(1);
		// In aim mode the foe must sit near the horizontal centre of the view, x 0.45 to 0.55,
		// with z between 1 and view_distance.
		Assert.InRange(m.view_position[foe].x, 0.45f, 0.55f);
		Assert.InRange(m.view_position[foe].y, 0.3f, 0.7f);
		Assert.InRange(m.view_position[foe].z, 1, m.view_distance);
	}

	[Fact]
	public void J42_far_tanks_show_their_simple_models()
	{
		play.garage();
		// Graphic 0.5 is set in the garage and kept by new_player false; with it lod_dis must
		// equal 40 when rounded to 3 decimal places.
		player_data.graphic = 0.5f;
		tank_con t = battle_tests.battle("button_deathmatch", false);
		host.run(1.5f);
		// The tank joined with 120 must show only lod_tank_body, the one joined with 5 only its
		// full tank_body.
		tank_con near = host.join("near", "aaa", 5)[0], far = host.join("far", "aaa", 120)[0];
		host.run(1);
		lod_con l = far.GetComponent<lod_con>();
		Assert.Equal(40, l.lod_dis, 3);
		Assert.True(l.lod_tank_body.renderer.enabled);
		Assert.False(l.tank_body.renderer.enabled);
		Assert.True(near.GetComponent<lod_con>().tank_body.renderer.enabled);
		Assert.False(near.GetComponent<lod_con>().lod_tank_body.renderer.enabled);
	}
}
