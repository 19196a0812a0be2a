/*
 * Drives the garage menu through the test host and checks player data, shown panels and text
 * meshes after each step. tap presses buttons in order, asserting each exists, then advances 0.2
 * s; no_request checks that a refused purchase opened the named shop without the waiting mask.
 * play.post sends server requests directly and play.reenter reloads the garage so server-side
 * changes appear; the tests use them to use fuel, end a match or start a repair elsewhere. The
 * asserts imply a new player starts with 2000 coins and 20 gems.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class garage_tests
{
	/// <summary>
	/// Simulated time advances once, after the last name.
	/// </summary>
	static void tap(params string[] names) { foreach (string n in names) Assert.True(host.tap(n), n); host.run(0.2f); }
	static void no_request(string shop)
	{
		// A shown mask would mean a request is still waiting; a refused purchase must show the
		// shop at once.
		Assert.True(play.shown(shop));
		Assert.False(play.shown("mask"));
	}

	[Fact]
	public void J10_browsing_wraps_and_the_buttons_follow_the_tank()
	{
		play.garage();
		// Tank 1 is not owned by a new player, so only buy shows; the preview must have tank_con
		// and collider disabled and be the only tank clone.
		tap("button_next");
		Assert.Equal(1, player_data.player_cur_tank);
		Assert.True(play.shown("button_buy"));
		Assert.False(play.shown("button_battle") || play.shown("button_upgrade") || play.shown("button_ammo"));
		GameObject preview = host.find("show_tank.clone_tank");
		Assert.Equal("tank_1(Clone)", preview.name);
		Assert.False(preview.GetComponent<tank_con>().enabled || preview.collider.enabled);
		Assert.Single(Engine.objects, o => o.name.EndsWith("(Clone)") && o.name.StartsWith("tank_"));
		// Two steps back from 1 wrap past 0 to 15, the last tank, which shows the experience limit
		// instead of buy; one step forward wraps 15 back to 0, the owned tank.
		tap("button_previous", "button_previous");
		Assert.Equal(15, player_data.player_cur_tank);
		Assert.True(play.shown("exp_limit_bar"));
		Assert.False(play.shown("button_buy"));
		tap("button_next");
		Assert.Equal(0, player_data.player_cur_tank);
		Assert.True(play.shown("button_battle") && play.shown("button_upgrade") && play.shown("button_ammo"));
		Assert.False(play.shown("button_repair") || play.shown("button_finish_upgrade"));
	}

	[Fact]
	public void J11_buying_a_tank_takes_its_price_or_opens_the_shop()
	{
		play.garage();
		tap("button_next");
		// 1499 is one short of the 1500 price implied by 2000 becoming 500, so the coin shop
		// opens; with 2000 the buy adds 1 to the owned tank string and shows battle.
		player_data.player_coin = 1499;
		tap("button_buy");
		no_request("iap_coin_bar");
		player_data.player_coin = 2000;
		tap("button_iap_coin_back", "button_buy");
		Assert.Equal(500, player_data.player_coin);
		Assert.Contains("1", player_data.player_all_tank_string);
		Assert.True(play.shown("button_battle"));
		Assert.Equal("500", play.text("coin_textmesh"));
	}

	[Fact]
	public void J12_refuel_fills_the_tank_for_gems_or_opens_the_gem_shop()
	{
		play.garage();
		// One use_oil_ingame takes fuel from 12 to 9, shown only after reenter; refill restores 12
		// / 12 for 5 gems, 20 to 15, and with 2 gems the gem shop opens.
		play.post("use_oil_ingame");
		play.reenter();
		Assert.Equal("9 / 12", play.text("oil_textmesh"));
		tap("button_fuel_add");
		Assert.True(play.shown("refill_bar"));
		Assert.False(play.shown("tank_info_bar"));
		tap("button_refill");
		Assert.Equal("12 / 12", play.text("oil_textmesh"));
		Assert.Equal(15, player_data.player_gem);
		player_data.player_gem = 2;
		tap("button_fuel_add", "button_refill");
		no_request("iap_gem_bar");
	}

	[Fact]
	public void J13_each_ammo_kind_is_bought_in_its_currency_or_opens_that_shop()
	{
		play.garage();
		// Each kind is bought once from a freshly opened ammo bar, 10 rounds apiece: coin costs 10
		// and 20, gem costs 1, 2 and 5, so coins end at 1970 and gems at 12.
		string[] kinds = { "button_direct_coin", "button_direct_gem", "button_bomb_coin", "button_bomb_gem", "button_nuke_gem" };
		foreach (string kind in kinds) tap("button_ammo", kind);
		Assert.Equal(2000 - 10 - 20, player_data.player_coin);
		Assert.Equal(20 - 1 - 2 - 5, player_data.player_gem);
		Assert.Equal(new[] { 10, 10, 10, 10, 10 }, new[] { player_data.direct_ammo_coin[0], player_data.direct_ammo_gem[0], player_data.bomb_ammo_coin[0], player_data.bomb_ammo_gem[0], player_data.nuke_ammo_gem[0] });
		// The reopened bar shows the nuke count; bomb_coin is tapped on it with 0 coins, and
		// direct_gem with 0 gems after reopening.
		tap("button_ammo");
		Assert.Equal("10", play.text("nuke_ammo_gem_textmesh"));
		player_data.player_coin = 0;
		tap("button_bomb_coin");
		no_request("iap_coin_bar");
		player_data.player_gem = 0;
		tap("button_ammo", "button_direct_gem");
		no_request("iap_gem_bar");
	}

	[Fact]
	public void J14_an_upgrade_is_paid_timed_and_finished_with_gems()
	{
		play.garage();
		// The upgrade bar hides the tank collect button; armor costs 20 coins, sets upgrade item 0
		// to 1 and starts a 30 minute timer that 16 gems finish at once, 20 to 4.
		tap("button_upgrade");
		Assert.True(play.shown("upgrade_bar"));
		Assert.False(play.shown("tank_button_collect"));
		tap("button_armor");
		Assert.Equal(1980, player_data.player_coin);
		Assert.Equal(1, player_data.player_upgrade_item[0]);
		Assert.Equal("0 Hour 30 Min", play.text("upgrade_finish_time_textmesh"));
		Assert.Equal("ARMOR LV.1", play.text("upgrade_item_textmesh"));
		Assert.True(play.shown("button_finish_upgrade"));
		Assert.False(play.shown("upgrade_button_collect"));
		Assert.Equal("16", play.text("upgrade_finish_price_textmesh"));
		tap("button_finish_upgrade");
		Assert.Equal(4, player_data.player_gem);
		// Finishing raises armor to level 2 and shows the collect button with armor 80; closing
		// the bar moves collect to the tank panel, and with 10 coins the speed upgrade opens the
		// coin shop.
		Assert.Equal(2, player_data.player_armor_upgrade[0]);
		Assert.Equal("0 Hour 0 Min", play.text("upgrade_finish_time_textmesh"));
		Assert.True(play.shown("upgrade_button_collect"));
		Assert.Equal("80", play.text("upgrade_armor_textmesh"));
		tap("button_upgrade");
		Assert.False(play.shown("upgrade_bar"));
		Assert.True(play.shown("tank_button_collect"));
		player_data.player_coin = 10;
		tap("button_upgrade", "button_speed");
		no_request("iap_coin_bar");
	}

	// Tank 0 dies twice in a match, and the garage opens again.
	static void damaged_in_a_match()
	{
		// The post reports a match of tank 0 with score 0, two deaths and no ammo used, which J15
		// expects to leave tank 0 at 40 damage after reenter.
		play.post("battle_end", "player_cur_tank", "0", "player_score", "0", "player_dead", "2", "player_ammo_direct_coin", "0", "player_ammo_direct_gem", "0",
			"player_ammo_bomb_coin", "0", "player_ammo_bomb_gem", "0", "player_ammo_nuke_gem", "0", "type_in", "1");
		play.reenter();
	}

	[Fact]
	public void J15_a_repair_is_paid_timed_and_finished_with_gems()
	{
		play.garage();
		damaged_in_a_match();
		Assert.Equal(40, player_data.player_tank_damaged[0]);
		// A damaged tank still shows battle beside repair. Repair costs 100 coins: 99 opens the
		// coin shop, 2150 leaves 2050, puts tank 0 in repair, hides battle and starts a 30 minute
		// timer finished for 16 gems.
		Assert.True(play.shown("button_repair") && play.shown("button_battle"));
		player_data.player_coin = 99;
		tap("button_repair");
		no_request("iap_coin_bar");
		player_data.player_coin = 2150;
		tap("button_iap_coin_back", "button_repair");
		Assert.Equal(2150 - 100, player_data.player_coin);
		Assert.Equal(1, player_data.player_tank_in_repair[0]);
		Assert.False(play.shown("button_battle"));
		Assert.True(play.shown("button_finish_repair"));
		Assert.Equal("0 Hour 30 Min", play.text("repair_time_last_textmesh"));
		Assert.Equal("16", play.text("repair_finish_textmesh"));
		tap("button_finish_repair");
		Assert.Equal(4, player_data.player_gem);
		Assert.Equal(0, player_data.player_tank_damaged[0]);
		Assert.True(play.shown("button_battle"));

		// A repair the server refuses (started elsewhere): the mask waits, then all data is asked again.
		damaged_in_a_match();
		// Posting repair first starts it on the server, so the garage's own request is refused; no
		// error may be logged, and the finish button must appear within 12 s.
		play.post("repair", "player_cur_tank", "0");
		tap("button_repair");
		Assert.Empty(Engine.errors);
		Assert.True(play.until(() => play.shown("button_finish_repair"), 12));
	}

	[Fact]
	public void J16_settings_toggle_and_slide_and_are_saved()
	{
		play.garage();
		tap("button_setup");
		Assert.True(play.shown("setup_bar"));
		Assert.True(play.shown("invert_y_mark"));
		// invert_y starts with its mark shown; each tap flips it and saves it to PlayerPrefs, 1
		// hiding the mark and -1 showing it.
		tap("collider_invert_y");
		Assert.Equal(1, PlayerPrefs.GetInt("invert_y"));
		Assert.False(play.shown("invert_y_mark"));
		tap("collider_invert_y");
		Assert.Equal(-1, PlayerPrefs.GetInt("invert_y"));
		Assert.Equal(-1, player_data.invert_y);
		Assert.True(play.shown("invert_y_mark"));
		tap("collider_music");
		Assert.Equal(1, player_data.music);
		Assert.True(play.shown("music_mark"));
		// The second argument sets the slider's value; sensitivity and graphic are compared to one
		// decimal place.
		Assert.True(host.tap("collider_sensitivity", 0.8f));
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("sensitivity"), 1);
		Assert.Equal(0.8f, player_data.sensitivity, 1);
		// Graphic 0.9 turns on hard sun shadows and fog, 0.1 turns both off.
		Assert.True(host.tap("collider_graphic", 0.9f));
		Assert.Equal(0.9f, player_data.graphic, 1);
		Assert.Equal(LightShadows.Hard, host.find("sun").light.shadows);
		Assert.True(RenderSettings.fog);
		Assert.True(host.tap("collider_graphic", 0.1f));
		Assert.Equal(LightShadows.None, host.find("sun").light.shadows);
		Assert.False(RenderSettings.fog);
		tap("button_setup");
		Assert.False(play.shown("setup_bar"));
	}

	[Fact]
	public void J17_help_opens_from_the_garage()
	{
		play.garage();
		tap("button_chat");
		Assert.True(play.at("help", 1));
	}

	[Fact]
	public void J18_rating_prompt_rewards_fuel_once_and_declining_hides_it_for_good()
	{
		play.garage();
		// Four fuel uses of 3 take 12 to 0, so choosing a mode opens refill with the rating
		// prompt; accepting saves rating 1, opens game_url and refills to 12.
		for (int i = 0; i < 4; i++) play.post("use_oil_ingame");
		play.reenter();
		tap("button_battle", "button_deathmatch");
		Assert.True(play.shown("refill_bar") && play.shown("rating_bar"));
		tap("rat_ok");
		Assert.Equal(1, PlayerPrefs.GetInt("rating"));
		Assert.Contains(player_data.game_url, Application.opened);
		Assert.Equal(12, player_data.player_oil);

		for (int i = 0; i < 4; i++) play.post("use_oil_ingame");
		// Rating is reset to 0 so the prompt can show again; after rat_back it must stay hidden
		// for a later mode while the refill bar still opens.
		PlayerPrefs.SetInt("rating", 0);
		play.reenter();
		tap("button_battle", "button_teamfight");
		tap("rat_back");
		Assert.False(play.shown("rating_bar"));
		tap("button_refill_back", "button_battle", "button_legionswar");
		Assert.True(play.shown("refill_bar"));
		Assert.False(play.shown("rating_bar"));
	}

	[Fact]
	public void J19_shops_open_and_a_product_opens_the_payment_page()
	{
		play.garage();
		tap("button_coin_add");
		Assert.True(play.shown("iap_coin_bar"));
		tap("button_iap_coin_back");
		Assert.False(play.shown("iap_coin_bar"));
		// iap_7 shows the mask and sets allow_pause to 1; after 1.2 s the gem_2 payment page opens
		// with player and server ids, the mask goes, allow_pause returns to 0 and gems stay at 20.
		tap("button_gem_add", "iap_7");
		Assert.True(play.shown("mask"));
		Assert.Equal(1, check_pause.allow_pause);
		host.run(1.2f);
		Assert.Equal(play.server() + "pay?player_id=" + player_data.player_id + "&product=gem_2&server_id=1", Application.opened.Last());
		Assert.False(play.shown("mask"));
		Assert.Equal(0, check_pause.allow_pause);
		Assert.Equal(20, player_data.player_gem);
	}

	// Other players host games of a mode, as the host's device action does.
	static void register(string mode, string name, int count)
	{
		// Each game is named name plus its index with i % 3 as the third field, so seven games
		// cycle 0,1,2,0,1,2,0; the 2 and 8 fields show as 2/8 in the list.
		for (int i = 0; i < count; i++) host.act("game " + name + i + " " + mode + " " + (i % 3) + " 500 2 8");
	}

	[Fact]
	public void J21_a_game_mode_picks_a_master_server_and_asks_for_its_games()
	{
		play.garage();
		register("teamfight", "team", 1);
		register("deathmatch", "dm", 2);
		tap("button_battle");
		Assert.True(play.shown("gametype_bar"));
		tap("button_teamfight");
		Assert.True(play.shown("server_bar"));
		Assert.Equal("wot_teamfight", player_data.game_type);
		// After 1.2 s the mode has picked one of the two master servers on port 23466; only the
		// teamfight game lists, and deathmatch lists both dm games.
		host.run(1.2f);
		Assert.Contains(uLink.MasterServer.ipAddress, new[] { "master1.local", "master2.local" });
		Assert.Equal(23466, uLink.MasterServer.port);
		Assert.Equal("team0   2/8", play.text("server_0"));
		Assert.False(play.shown("server_1"));
		tap("button_server_back", "button_deathmatch");
		host.run(1.2f);
		Assert.Equal("wot_deathmatch", player_data.game_type);
		Assert.True(play.shown("server_1"));
	}

	[Fact]
	public void J22_J25_the_server_list_pages_refreshes_joins_another_players_game_or_hosts()
	{
		play.garage();
		register("legionswar", "game", 7);
		tap("button_battle", "button_legionswar");
		host.run(1.2f);
		// Seven games fill a first page of five, server_0 to server_4; next shows game5 and game6,
		// another next stays on the last page at server_view_num 5, and previous returns to game0.
		Assert.True(play.shown("server_4"));
		Assert.False(play.shown("loading_text"));
		tap("server_manager.button_next");
		Assert.Equal("game5   2/8", play.text("server_0"));
		Assert.False(play.shown("server_2"));
		tap("server_manager.button_next");
		Assert.Equal(5, host.find("server_manager").GetComponent<server_manager>().server_view_num);
		tap("server_previous");
		Assert.Equal("game0   2/8", play.text("server_0"));
		// Refresh stays hidden until 4 s pass; tapping it shows loading_text and hides the button
		// again for about 5 s.
		Assert.False(play.shown("button_refresh_server"));
		host.run(4);
		Assert.True(host.tap("button_refresh_server"));
		host.run(0.1f);
		Assert.True(play.shown("loading_text"));
		Assert.False(play.shown("button_refresh_server"));
		host.run(5);
		Assert.True(play.shown("button_refresh_server"));
		// Joining game1 sets server_id 1 and host_game false, loads loading then test_tank3 as a
		// client; no active tank exists 2.5 s on, then ours appears under grounp_01 and entry 1
		// counts 3 players.
		Assert.True(host.tap("server_1"));
		Assert.Equal(1, player_data.server_id);
		Assert.False(player_data.host_game);
		Assert.True(play.at("loading", 0.1f));
		Assert.True(play.at("test_tank3", 2));
		Assert.True(play.until(() => uLink.Network.peerType == uLink.NetworkPeerType.Client, 1));
		Assert.Contains(Engine.objects, o => o.name == "battlefield_1(Clone)");
		host.run(2.5f);
		Assert.DoesNotContain(Engine.objects, o => o.GetComponent<tank_con>() && o.activeInHierarchy);
		Assert.True(play.until(() => host.find("cam_con.tank_con") != null, 3));
		Assert.Equal("grounp_01", host.find("cam_con.tank_con").transform.parent.gameObject.name);
		Assert.Equal(3, uLink.MasterServer.PollHostList()[1].connectedPlayers);

		play.garage();
		tap("button_battle", "button_deathmatch");
		// Hosting from the garage sets host_game and a back_id from 0 to 2.
		tap("button_host");
		Assert.True(player_data.host_game);
		Assert.InRange(player_data.back_id, 0, 2);
		Assert.True(play.at("test_tank3", 1));
	}

	[Fact]
	public void J24_a_pause_leaves_for_check_unless_a_purchase_allowed_it()
	{
		play.garage();
		// With allow_pause 1 a pause keeps the main scene; with 0 it loads the check scene.
		check_pause.allow_pause = 1;
		host.act("pause");
		host.run(1);
		Assert.Equal("main", Application.loadedLevelName);
		check_pause.allow_pause = 0;
		host.act("pause");
		Assert.True(play.at("check", 1));
	}
}
