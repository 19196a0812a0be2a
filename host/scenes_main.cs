// The host's garage scene (main) and the tank prefabs that the garage shows and the battle spawns.
using System;
using UnityEngine;

public static partial class scenes
{
	/// <summary>
	/// Twelve product ids, six coin then six gem; index i matches iap_button_all[i] built in
	/// main(), whose slots 0 to 5 sit on the coin bar and 6 to 11 on the gem bar.
	/// </summary>
	public static string[] products = { "coin_1", "coin_2", "coin_3", "coin_4", "coin_5", "coin_6", "gem_1", "gem_2", "gem_3", "gem_4", "gem_5", "gem_6" };

	/// <summary>
	/// Builds the garage: the view camera at z 290 looks at (0,0,300), where show_tank's tank_pos
	/// sits, and the shared script references are set before the bars are filled; text fields go to
	/// main_ui_zalei and buttons mostly to main_ui.
	/// </summary>
	static void main()
	{
		GameObject view = camera("Main Camera", new Vector3(-0.33f, 3, 290), "MainCamera");
		view.transform.LookAt(new Vector3(0, 0, 300));
		add<camera_shake>(view);
		obj("terrain", null, typeof(Terrain), typeof(terrain_test));
		// camera_ui sits at the origin and ui_origin is zero for this scene, so every button below
		// lies 10 units ahead of it.
		Camera ui = camera("camera_ui", Vector3.zero).camera;
		obj("sun", null, typeof(Light)).tag = "sun";
		add<audio_manager>(obj("audio_manager", null, typeof(AudioSource)));
		add<check_pause>(obj("check_pause"));
		add<player_data>(obj("player_data"));

		main_ui m = add<main_ui>(obj("main_ui"));
		main_ui_zalei z = add<main_ui_zalei>(obj("main_ui_zalei"));
		player_data_download d = add<player_data_download>(obj("player_data_download"));
		server_manager s = add<server_manager>(obj("server_manager"));
		iap_pay p = add<iap_pay>(obj("iap_pay"));
		show_tank t = add<show_tank>(obj("show_tank"));
		// Chained assignments give several scripts the same camera, the same main_ui_zalei and the
		// same player_data_download.
		m.camera_ui = s.camera_ui = p.camera_ui = ui;
		m.main_ui_zalei = d.main_ui_zalei = z;
		m.show_tank = t;
		m.player_data_download = p.player_data_download = d;
		d.main_ui = m;
		m.server_manager = s;
		m.button_sound = new AudioClip();
		m.error_sound = new AudioClip();

		GameObject bar = m.player_bar = obj("player_bar");
		texts(z, bar, "oil_textmesh", "coin_textmesh", "gem_textmesh", "player_name_textmesh", "player_exp_textmesh");
		// The slot counter is not reset between bars, so each button in the scene gets its own
		// place: player_bar takes slots 0 to 2, main_button_bar 3 to 6, tank_button_collect 7 to
		// 12, and button_damage reaches slot 16, which wraps to x -7.5 on the second row at height
		// 3.1.
		buttons(m, bar, "button_fuel_add", "button_coin_add", "button_gem_add");
		bar = m.tank_state_bar = obj("tank_state_bar");
		// plain() objects have a Renderer but no Collider, so screen_point never counts them as
		// buttons.
		plain(z, bar, "armor_normal", "armor_upgrade", "armor_damage", "speed_normal", "speed_upgrade", "speed_damage",
			"reload_normal", "reload_upgrade", "reload_damage", "damage_normal", "damage_upgrade", "damage_damage");
		bar = m.tank_info_bar = obj("tank_info_bar");
		texts(z, bar, "tank_name_textmesh", "buy_price_textmesh", "repair_price_textmesh", "repair_time_last_textmesh", "repair_finish_textmesh");
		bar = m.main_button_bar = obj("main_button_bar");
		buttons(m, bar, "button_setup", "button_chat", "button_upgrade", "button_ammo");
		bar = m.tank_button_collect = obj("tank_button_collect");
		buttons(m, bar, "button_next", "button_previous", "button_buy", "button_repair", "button_finish_repair", "button_battle");
		m.exp_limit_bar = obj("exp_limit_bar", bar);
		texts(z, m.exp_limit_bar, "exp_limit_textmesh");
		plain(z, bar, "buy_button_coin", "buy_button_gem");
		bar = m.upgrade_bar = obj("upgrade_bar");
		m.upgrade_button_collect = obj("upgrade_button_collect", bar);
		buttons(m, m.upgrade_button_collect, "button_armor", "button_speed", "button_reload", "button_damage");
		buttons(m, bar, "button_finish_upgrade");
		texts(z, bar, "upgrade_armor_textmesh", "upgrade_damage_textmesh", "upgrade_reload_textmesh", "upgrade_speed_textmesh", "armor_level_textmesh",
			"damage_level_textmesh", "reload_level_textmesh", "speed_level_textmesh", "upgrade_item_textmesh", "upgrade_finish_time_textmesh", "upgrade_finish_price_textmesh");
		bar = m.ammo_bar = obj("ammo_bar");
		buttons(m, bar, "button_direct_coin", "button_direct_gem", "button_bomb_coin", "button_bomb_gem", "button_nuke_gem");
		texts(z, bar, "direct_ammo_coin_textmesh", "direct_ammo_gem_textmesh", "bomb_ammo_coin_textmesh", "bomb_ammo_gem_textmesh", "nuke_ammo_gem_textmesh",
			"direct_coin_price_textmesh", "direct_gem_price_textmesh", "bomb_coin_price_textmesh", "bomb_gem_price_textmesh", "nuke_gem_price_textmesh");
		bar = m.setup_bar = obj("setup_bar");
		buttons(m, bar, "collider_invert_y", "collider_music");
		plain(m, bar, "invert_y_mark", "music_mark");
		// Sliders sit outside the slot grid, row 0 at height -3.2 and row 1 at -4.1, and their
		// visible parts are put at the same points.
		m.collider_sensitivity = slider("collider_sensitivity", bar, 0);
		m.collider_graphic = slider("collider_graphic", bar, 1);
		m.sensitivity = obj("sensitivity", bar, typeof(Renderer));
		m.sensitivity.transform.position = m.collider_sensitivity.transform.position;
		m.graphic = obj("graphic", bar, typeof(Renderer));
		m.graphic.transform.position = m.collider_graphic.transform.position;
		p.iap_button_all = new GameObject[12];
		bar = m.iap_coin_bar = obj("iap_coin_bar");
		buttons(m, bar, "button_iap_coin_back");
		for (int i = 0; i < 6; i++) p.iap_button_all[i] = button("iap_" + i, bar);
		bar = m.iap_gem_bar = obj("iap_gem_bar");
		buttons(m, bar, "button_iap_gem_back");
		for (int i = 6; i < 12; i++) p.iap_button_all[i] = button("iap_" + i, bar);
		bar = m.refill_bar = obj("refill_bar");
		buttons(m, bar, "button_refill", "button_refill_back");
		texts(z, bar, "oil_price_textmesh");
		bar = m.gametype_bar = obj("gametype_bar");
		buttons(m, bar, "button_gametype_back", "button_deathmatch", "button_teamfight", "button_legionswar");
		texts(z, bar, "dm_oil_textmesh", "tf_oil_textmesh");
		bar = m.server_bar = obj("server_bar");
		buttons(m, bar, "button_server_back", "button_host", "button_refresh_server");
		// server_manager gets the same objects that buttons() just set on main_ui, so a tap on
		// either reaches both scripts.
		s.button_host = m.button_host;
		s.button_refresh = m.button_refresh_server;
		s.button_next = button("server_next", bar);
		s.button_preves = button("server_previous", bar);
		s.button_server = new GameObject[5];
		s.button_server_text = new TextMesh[5];
		// Each server button carries its own TextMesh, so the label lives on the tappable object
		// itself.
		for (int i = 0; i < 5; i++) { s.button_server[i] = button("server_" + i, bar); s.button_server_text[i] = add<TextMesh>(s.button_server[i]); }
		s.loading_text = text("loading_text", bar, "LOADING...").gameObject;
		bar = m.rating_bar = obj("rating_bar");
		buttons(m, bar, "rat_ok", "rat_back");
		text("rating_text", bar, "RATE US FOR FREE FUEL");
		z.special_offer = text("special_offer", null, "SPECIAL OFFER").gameObject;
		// A blocker is a 40 by 20 box at z 5, between camera_ui and buttons at z 10, so
		// screen_point's ray meets it first; waitserver is left out of the hiding loop below, so
		// it starts up.
		d.waitserver = blocker("waitserver", "WAITING FOR SERVER...");
		d.mask = p.mask = blocker("mask", "PLEASE WAIT...");
		// Every bar and the mask start hidden, and the scripts show them when needed.
		foreach (GameObject o in new[] { m.player_bar, m.tank_state_bar, m.tank_info_bar, m.main_button_bar, m.tank_button_collect, m.upgrade_bar, m.ammo_bar,
			m.setup_bar, m.iap_coin_bar, m.iap_gem_bar, m.refill_bar, m.gametype_bar, m.server_bar, m.rating_bar, d.mask })
			o.SetActive(false);

		z.max_armor = 2500; z.max_speed = 25; z.max_reload = 12; z.max_damage = 500;
		z.upgrade_item_array = new[] { "NONE", "ARMOR", "SPEED", "RELOAD", "DAMAGE" };
		p.paypal_pay_url = server + "pay";
		p.product_id_all = products;
		// Each of these fields gets a bare name, e.g. buy_tank_url becomes "buy_tank"; only
		// game_rating_url and paypal_pay_url carry the server prefix.
		foreach (string f in new[] { "all_player_data", "all_tank", "buy_tank", "refresh_oil", "buy_oil", "buy_ammo", "repair", "finish_repair",
			"refresh_repair", "refresh_upgrade", "upgrade", "finish_upgrade", "game_start", "refresh_money", "rating_oil" })
			set(d, f + "_url", f);
		d.game_rating_url = server + "game_rating";

		// This is the point (0,0,300) that the view camera looks at.
		t.tank_pos = obj("tank_pos");
		t.tank_pos.transform.position = new Vector3(0, 0, 300);
		t.tank_all = tanks();
	}

	// The sixteen tank prefabs: body, turret and gun (whose -up is the barrel), tracks, wheels and
	// their colliders, the simple models, the wreck, the shells, the aim camera, the effects.
	public static GameObject[] tanks()
	{
		GameObject[] all = new GameObject[16];
		// Each of the sixteen tanks is built the same way apart from its name and passed through
		// Engine.asset; host.join spawns index 1.
		for (int i = 0; i < 16; i++) all[i] = Engine.asset(tank(i));
		return all;
	}
	static GameObject tank(int id)
	{
		// One root carries the body physics, the network view and the four tank scripts, which are
		// fetched below and wired to each other.
		GameObject root = obj("tank_" + id, null, typeof(Rigidbody), typeof(Collider), typeof(AudioSource), typeof(uLink.NetworkView), typeof(lod_con), typeof(tank_con), typeof(weapon_con), typeof(tank_net_syc));
		root.tag = "Player";
		root.rigidbody.mass = 1000;
		root.collider.size = new Vector3(3, 3, 5);
		lod_con l = root.GetComponent<lod_con>();
		tank_con t = root.GetComponent<tank_con>();
		weapon_con w = root.GetComponent<weapon_con>();
		tank_net_syc n = root.GetComponent<tank_net_syc>();
		uLink.NetworkView v = root.GetComponent<uLink.NetworkView>();
		l.tank_body = obj("body", root, typeof(Renderer));
		l.tank_paotai = obj("paotai", root, typeof(Renderer));
		// The turret is pitched -90 degrees about x and the gun inherits that pitch, so the gun's
		// -up is the barrel; host.fire adds the same Euler(-90,0,0) after LookRotation to aim -up
		// along its target.
		l.tank_paotai.transform.localPosition = new Vector3(0, 0.8f, 0);
		l.tank_paotai.transform.localRotation = Quaternion.Euler(-90, 0, 0);
		l.tank_paoguan = obj("paoguan", l.tank_paotai, typeof(Renderer));
		l.tank_paoguan.transform.localPosition = new Vector3(0, -1, 0.3f);
		l.tank_paoguan.transform.localRotation = Quaternion.identity;
		l.tank_lvdai = obj("lvdai", root, typeof(Renderer));
		l.tank_wheel = obj("wheel", root, typeof(Renderer));
		l.lod_tank_body = obj("lod_body", root, typeof(Renderer));
		l.lod_tank_paotai = obj("lod_paotai", root, typeof(Renderer));
		l.lod_tank_paoguan = obj("lod_paoguan", root, typeof(Renderer));
		t.tank_name = "TANK " + id;
		// All sixteen tanks get the same stats.
		t.tank_speed = 10; t.tank_turbo = 300; t.tank_rot = 30; t.tank_hp = t.tank_cur_hp = 1000; t.tank_reload_time = 3;
		t.tank_shootrange = 3000; t.tank_dead_time = 8; t.tank_brake = 3000; t.lvdai_speed = 1;
		t.camera_aim = obj("camera_aim", root, typeof(Camera));
		// The aim camera starts disabled, so screen_point's camera scan passes it by.
		t.camera_aim.camera.enabled = false;
		string[] corner = { "fl", "fr", "bl", "br" };
		for (int k = 0; k < 4; k++)
		{
			WheelCollider wc = add<WheelCollider>(obj("wheel_" + corner[k], root));
			// Even k is the left side and k below 2 the front: fl is (-1.2,-0.8,1.8) and br is
			// (1.2,-0.8,-1.8).
			wc.transform.localPosition = new Vector3(k % 2 == 0 ? -1.2f : 1.2f, -0.8f, k < 2 ? 1.8f : -1.8f);
			set(t, "wheel_collider_" + corner[k], wc);
		}
		// The three shells are types 0, 1 and 2, all children of the gun.
		t.paodan_hit = shell("paodan_hit", 0, l.tank_paoguan, w);
		t.paodan_bomb = shell("paodan_bomb", 1, l.tank_paoguan, w);
		t.paodan_nuke = shell("paodan_nuke", 2, l.tank_paoguan, w);
		t.tank_weapon_fire = obj("tank_weapon_fire", root, typeof(AudioSource));
		foreach (string e in new[] { "tank_fire_effect", "tank_fire_smoke", "tank_run_smoke", "tank_damage_smoke", "dead_smoke" })
			set(t, e, add<ParticleEmitter>(obj(e, root)));
		t.tank_feixu = obj("tank_feixu", root, typeof(Renderer));
		t.weapon_con = w;
		w.tank_con = n.tank_con = t;
		w.networkView_cache = n.networkView_cache = v;
		w.hit_radius = 4; w.bomb_radius = 10; w.nuke_radius = 30;
		w.hit_power = 20000; w.bomb_power = 60000; w.nuke_power = 200000;
		return root;
	}
	static GameObject shell(string name, int type, GameObject gun, weapon_con w)
	{
		// A shell is a hidden template 2.5 units down the gun's -up, along the barrel, with a
		// small trigger collider, linked back to the tank's weapon_con.
		GameObject s = obj(name, gun, typeof(Rigidbody), typeof(Collider), typeof(Renderer), typeof(paodan_con));
		s.transform.localPosition = new Vector3(0, -2.5f, 0);
		s.collider.isTrigger = true;
		s.collider.size = new Vector3(0.3f, 0.3f, 0.3f);
		paodan_con p = s.GetComponent<paodan_con>();
		p.type = type;
		p.weapon_con = w;
		s.SetActive(false);
		return s;
	}
}
