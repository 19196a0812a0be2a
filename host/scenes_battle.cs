// The host's battle scene (test_tank3) and its effect templates.
using UnityEngine;

public static partial class scenes
{
	/// <summary>
	/// Builds test_tank3 in a set order: the world objects first, then the main camera with cam_con
	/// and mark_sys pointing at each other, then the UI camera whose scripts reuse cam_con's
	/// buttons, and last network_manager with the tank prefabs and battlefields.
	/// </summary>
	static void battle()
	{
		obj("sun", null, typeof(Light)).tag = "sun";
		add<check_pause>(obj("check_pause"));
		player_data_ingame pi = add<player_data_ingame>(obj("player_data_ingame"));
		pi.direct_count = new int[3]; pi.bomb_count = new int[3]; pi.nuke_count = new int[3];
		explosions();
		GameObject spawn = obj("pos_manager");
		add<pos_manager>(spawn);
		// The spawn points are children of pos_manager and alternate between two rows: i=0 gives
		// (100,0,100), i=1 (140,0,160), i=2 (180,0,100), i=3 (220,0,160).
		for (int i = 0; i < 4; i++) obj("spawn_" + i, spawn).transform.position = new Vector3(100 + 40 * i, 0, 100 + (i % 2) * 60);

		GameObject cam = camera("Main Camera", new Vector3(0, 10, -10), "MainCamera");
		cam_con c = add<cam_con>(cam);
		mark_sys m = add<mark_sys>(cam);
		c.dis = 10; c.height = 2; c.mark_sys = m;
		// set() hands cam_con the GUITexture component when a field is not typed GameObject, so
		// host.screen_point taps these through their pixel inset rather than a collider.
		foreach (string b in new[] { "fire_button", "change_button", "aim_button" }) set(c, b, obj(b, null, typeof(GUITexture)));
		m.cam_con = c;
		m.view_distance = 300;
		m.target_point = Engine.asset(marker("target_point"));
		m.player_target_point = Engine.asset(marker("player_target_point"));
		m.mark_collect = obj("mark_collect", cam);
		m.mark_collect_enemy = obj("mark_collect_enemy", cam);

		// Moving ui_origin before any button is made places every later button 10 units ahead of
		// ui_Camera at y -1000, far from the world round the origin; build() resets it for the
		// next scene.
		ui_origin = new Vector3(0, -1000, 0);
		GameObject ui_cam = camera("ui_Camera", ui_origin);
		uLink.NetworkView view = add<uLink.NetworkView>(ui_cam);
		view.id = 1;
		ingame_ui u = add<ingame_ui>(ui_cam);
		ingame_netdownload d = add<ingame_netdownload>(ui_cam);
		u.cam_con = c; u.ingame_netdownload = d; d.ingame_ui = u;
		// ingame_ui and cam_con hold the very same three objects, so both scripts act on one set
		// of buttons.
		u.fire_button = c.fire_button; u.change_button = c.change_button; u.aim_button = c.aim_button;
		u.button_sound = new AudioClip();
		d.use_oil_ingame_url = "use_oil_ingame"; d.fix_tank_ingame_url = "fix_tank_ingame"; d.reborn_url = "reborn"; d.battle_end_url = "battle_end";
		GameObject all = u.ui_all = obj("ui_all", ui_cam);
		// These five buttons take slots 0 to 4 of the grid, from x -7.5 to -3.5 at height 4 above
		// ui_origin.
		buttons(u, all, "button_quit", "button_slide", "button_fix", "button_reborn", "button_score");
		texts(u, all, "text_reloading", "text_armor_count", "text_time", "text_coin", "text_gem", "text_info01", "text_info02", "text_info03");
		u.reborn_price_text = text("reborn_price_text", u.button_reborn);
		u.text_fixprice = text("text_fixprice", u.button_fix);
		u.reloading_bar = obj("reloading_bar", all, typeof(Renderer));
		u.new_talk_mark = obj("new_talk_mark", all, typeof(Renderer));
		u.weapon_type_mark = marks("weapon_type_mark", all, 9);
		u.info_mark01 = marks("info_mark01_", all, 9);
		u.info_mark02 = marks("info_mark02_", all, 9);
		u.info_mark03 = marks("info_mark03_", all, 9);
		u.talk_bar_all = obj("talk_bar_all", all);
		// talk_bar takes slot 5 although its parent is hidden below; screen_point skips objects
		// that are not active in the hierarchy, so it cannot be tapped until talk_bar_all is
		// shown.
		u.talk_bar = button("talk_bar", u.talk_bar_all);
		buttons(u, u.talk_bar_all, "button_talk");
		u.text_selftalk = text("text_selftalk", u.talk_bar_all);
		u.text_talk = text("text_talk", u.talk_bar_all);
		u.talk_bar_all.SetActive(false);
		u.score_bar = obj("score_bar", ui_cam);
		texts(u, u.score_bar, "text_name", "text_score", "text_dead");
		u.team_mark = marks("team_mark", u.score_bar, 16);
		u.enemy_mark = marks("enemy_mark", u.score_bar, 16);
		u.score_bar.SetActive(false);
		u.battle_end_bar = obj("battle_end_bar", ui_cam);
		texts(u, u.battle_end_bar, "final_player_exp_textmesh", "final_player_coin_textmesh");

		network_manager n = add<network_manager>(obj("network_manager"));
		n.cam_con = c;
		n.grounp_01 = obj("grounp_01");
		n.grounp_02 = obj("grounp_02");
		n.cloud = obj("cloud", null, typeof(Renderer));
		n.tank_all = tanks();
		n.background_all = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject field = obj("battlefield_" + i);
			GameObject ground = obj("terrain", field, typeof(Terrain), typeof(Collider));
			// The ground's collider is 4000 by 4000 with no height.
			ground.collider.size = new Vector3(4000, 0, 4000);
			n.background_all[i] = Engine.asset(field);
		}
	}
	/// <summary>
	/// Makes count hidden objects named name plus index, e.g. weapon_type_mark0 to
	/// weapon_type_mark8 for a count of 9.
	/// </summary>
	static GameObject[] marks(string name, GameObject parent, int count)
	{
		GameObject[] all = new GameObject[count];
		for (int i = 0; i < count; i++) { all[i] = obj(name + i, parent, typeof(Renderer)); all[i].SetActive(false); }
		return all;
	}
	// A label over a tank: its player's name, and under it its tank's name.
	static GameObject marker(string name)
	{
		// The tank text is a child of the name text, so it hangs under it and moves with it.
		GameObject o = obj(name);
		TextMesh who = text(name + "_name", o);
		text(name + "_tank", who.gameObject);
		return o;
	}

	// explosion_manager with its templates as children: sprite sheets (tex_ani), the nuke cloud,
	// smoke trail puffs (smork_trail).
	public static explosion_manager explosions()
	{
		GameObject root = obj("explosion_manager");
		root.tag = "explo";
		explosion_manager e = add<explosion_manager>(root);
		// The three explosions share sprite type 0; smoke_big and spark use type 1.
		e.explosion_big = sprite("explosion_big", root, 0);
		e.explosion_mid = sprite("explosion_mid", root, 0);
		e.explosion_hit = sprite("explosion_hit", root, 0);
		e.smoke_big = sprite("smoke_big", root, 1);
		e.spark = sprite("spark", root, 1);
		e.smork_nuke = obj("smork_nuke", root);
		nuke n = add<nuke>(e.smork_nuke);
		foreach (string part in new[] { "nuke_bomb", "nuke_bomb_01", "smoke_01", "smoke_02" }) set(n, part, obj(part, e.smork_nuke, typeof(Renderer)));
		// The two smoke trails differ only in force, 3 against 8.
		e.smoke_trail = trail("smoke_trail", root, 3);
		e.smoke_trail_big = trail("smoke_trail_big", root, 8);
		return e;
	}
	static GameObject sprite(string name, GameObject parent, int type)
	{
		GameObject holder = obj(name, parent);
		// tex_ani sits on a child sheet and keeps the holder as parent_org; the 4 by 4 sheet gives
		// sixteen tiles.
		tex_ani t = add<tex_ani>(obj(name + "_sheet", holder, typeof(Renderer)));
		t.type = type;
		t.parent_org = holder;
		t.uvAnimationTileX = 4;
		t.uvAnimationTileY = 4;
		t.framesPerSecond = 24;
		return holder;
	}
	static GameObject trail(string name, GameObject parent, float force)
	{
		GameObject o = obj(name, parent, typeof(Rigidbody), typeof(TrailRenderer));
		smork_trail s = add<smork_trail>(o);
		s.force = force;
		// The TrailRenderer is the one obj() added to this same object.
		s.trailRenderer = o.GetComponent<TrailRenderer>();
		return o;
	}
}
