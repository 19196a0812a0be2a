/*
 * Tests the check, creat, update, garage and purchase flows against a game server from
 * play.server, or a fake.start server that answers each path as told. check_with opens check on a
 * given server and then sets a player name; each test sets PlayerPrefs or player_data and follows
 * the scene changes with play.at. A server started with settings such as --busy 2 is a fresh one;
 * the server with no settings is started once and shared, so the records it makes persist between
 * tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class server_tests
{
	static void check_with(string url)
	{
		// The name is set after play.open, which leaves player_name untouched, so each run of
		// check sees tester.
		play.open("check", url);
		player_data.player_name = "tester";
	}

	[Fact]
	public void J3_check_routes_new_and_saved_players()
	{
		// With no saved id, check goes to creat, which yields a positive id and mark and a
		// loopback server address, then main.
		check_with(play.server());
		Assert.True(play.at("creat"));
		int id = player_data.player_id, mark = player_data.player_mark;
		Assert.True(id > 0 && mark > 0);
		Assert.StartsWith("http://127.0.0.1:", player_data.player_server);
		Assert.True(play.at("main"));

		check_with(play.server());
		// Saving that id and mark right after open lets check reach main with the name kept.
		PlayerPrefs.SetInt("player_id", id);
		PlayerPrefs.SetInt("player_mark", mark);
		Assert.True(play.at("main"));
		Assert.Equal("tester", player_data.player_name);
	}

	[Fact]
	public void J3_check_handles_old_version_cheat_retry_no_server_and_malformed_answers()
	{
		check_with(play.server());
		// With game_version 0.9.0, check goes to update, whose address is the server's
		// update_page/android; the version is then put back to 1.0.0.
		logo.game_version = "0.9.0";
		Engine.load("check");
		Assert.True(play.at("update"));
		Assert.Equal(play.server() + "update_page/android", update_game.update_url);
		logo.game_version = "1.0.0";

		check_with(play.server());
		// A saved id with a negative mark sends check back to logo, and afterwards the two prefs
		// sum to 0.
		PlayerPrefs.SetInt("player_id", 1001);
		PlayerPrefs.SetInt("player_mark", -5);
		Assert.True(play.at("logo"));
		Assert.Equal(0, PlayerPrefs.GetInt("player_id") + PlayerPrefs.GetInt("player_mark"));

		// With --busy 2, check stays out of loading for 3.9 s, then reaches creat within one more
		// second.
		check_with(play.server("--busy", "2"));
		Assert.False(play.at("loading", 3.9f));
		Assert.True(play.at("creat", 1));

		// With nothing answering at this address, check ends at serverbusy.
		check_with("http://127.0.0.1:9/");
		Assert.True(play.at("serverbusy"));

		// The fake answers ok to check_version and a slash-separated record to every other path;
		// check still ends at serverbusy, with the name unchanged.
		check_with(fake.start(path => path == "check_version" ? "ok" : "12/host/x/name/1"));
		Assert.True(play.at("serverbusy"));
		Assert.Equal("tester", player_data.player_name);
	}

	[Fact]
	public void J4_update_button_opens_the_stored_address()
	{
		play.open("update");
		// Set after the scene opens; the tap adds exactly this one address to Application.opened,
		// which play.open cleared.
		update_game.update_url = "http://127.0.0.1:9/update_page/android";
		Assert.True(host.tap("button_update"));
		Assert.Equal(new[] { update_game.update_url }, Application.opened);
	}

	[Fact]
	public void J5_a_new_player_record_saves_id_and_mark_then_opens_the_garage()
	{
		check_with(play.server());
		Assert.True(play.at("creat"));
		// While creat runs, player_id still reads 0 in PlayerPrefs; by main, id and mark there
		// equal player_data's.
		Assert.Equal(0, PlayerPrefs.GetInt("player_id"));
		Assert.True(play.at("main"));
		Assert.Equal(player_data.player_id, PlayerPrefs.GetInt("player_id"));
		Assert.Equal(player_data.player_mark, PlayerPrefs.GetInt("player_mark"));
	}

	[Fact]
	public void J8_garage_loads_everything_first_then_only_refreshes()
	{
		play.garage();
		// After the first full load the wait panel is hidden and the four bars are shown. The
		// preview tank has tank_con disabled, a kinematic body and its collider off; the data
		// holds 16 tanks and a fight oil of 3.
		Assert.False(play.shown("waitserver"));
		Assert.True(play.shown("player_bar") && play.shown("tank_state_bar") && play.shown("main_button_bar") && play.shown("tank_info_bar"));
		GameObject preview = host.find("show_tank.clone_tank");
		Assert.False(preview.GetComponent<tank_con>().enabled);
		Assert.True(preview.rigidbody.isKinematic);
		Assert.False(preview.collider.enabled);
		Assert.Equal(16, player_data.all_tank_data.Length);
		Assert.Equal(3, player_data.wot_fight_oil);
		Assert.Equal(play.server() + "rating_page", player_data.game_url);

		Engine.output.Clear();
		// Entering main again clears data_ready until loading ends; this entry logs one refresh!
		// and no line naming master1.local, and 51 more seconds bring another refresh!.
		Engine.load("main");
		host.run(0.02f);
		Assert.False(player_data.data_ready);
		Assert.True(play.until(() => player_data.data_ready));
		Assert.DoesNotContain(Engine.output, l => l.Contains("master1.local"));
		Assert.Single(Engine.output, "refresh!");
		Engine.output.Clear();
		host.run(51);
		Assert.Contains("refresh!", Engine.output);

		// A server that no longer knows the player refuses the refreshes: the garage keeps its data.
		player_data.player_id = 999999;
		// reenter reloads main and waits for data_ready; the refused refreshes log no engine
		// errors and the coin text stays 2000.
		play.reenter();
		Assert.Empty(Engine.errors);
		Assert.Equal("2000", play.text("coin_textmesh"));
	}

	[Fact]
	public void J8_garage_without_data_asks_again_then_goes_to_server_busy()
	{
		play.open("logo");
		// With every request hanging, main stays out of loading for 39.9 s, then reaches
		// serverbusy within one more second.
		player_data.player_server = fake.start(path => null);
		Engine.load("main");
		Assert.False(play.at("loading", 39.9f));
		Assert.True(play.at("serverbusy", 1));
	}

	[Fact]
	public void J9_garage_shows_the_figures_and_the_stats_of_the_tank()
	{
		// A phone whose locale writes decimals with a comma, reading the server's dotted ones.
		System.Globalization.CultureInfo comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		// Set before open so all parsing runs under the comma culture; it is reset to invariant at
		// the end.
		System.Globalization.CultureInfo.CurrentCulture = comma;
		play.open("check", play.server());
		player_data.player_name = "figures";
		Assert.True(play.at("main"));
		host.run(0.1f);
		// The special offer shows while data loads, and is gone once data_ready is set and 0.1 s
		// has run.
		Assert.True(play.shown("special_offer"));
		Assert.True(play.until(() => player_data.data_ready));
		host.run(0.1f);
		Assert.False(play.shown("special_offer"));
		Assert.Equal("12 / 12", play.text("oil_textmesh"));
		Assert.Equal("2000", play.text("coin_textmesh"));
		Assert.Equal("20", play.text("gem_textmesh"));
		Assert.Equal("5", play.text("oil_price_textmesh"));
		Assert.Equal("figures", play.text("player_name_textmesh"));
		Assert.Equal("M4", play.text("tank_name_textmesh"));
		Assert.Equal("0 Hour 0 Min", play.text("repair_time_last_textmesh"));
		Assert.Equal("20", play.text("upgrade_armor_textmesh"));
		Assert.Equal("NONE LV.0", play.text("upgrade_item_textmesh"));
		Assert.Equal("3", play.text("dm_oil_textmesh"));
		// Tank 0, named M4, starts at armor 800 and speed 10, and its normal armor bar has an x
		// scale of 0.32.
		Assert.Equal(800, player_data.final_armor);
		Assert.Equal(10, player_data.final_speed);
		Assert.Equal(0.32f, host.find("armor_normal").transform.localScale.x, 3);
		Assert.Equal(2, player_data.tank_fix_price_ingame);

		player_data.player_tank_damaged[0] = 80;
		player_data.player_armor_upgrade[0] = 3;
		host.find("main_ui_zalei").GetComponent<main_ui_zalei>().refresh_ui_data();
		// refresh_ui_data gives armor 800 × 1.03 × 1.03 ≈ 848.72 less 800 × 80 / 160.1 ≈ 399.75,
		// about 448.97, and reload 4 + 10 × 80 / 160.1 ≈ 8.997.
		Assert.Equal(800 * 1.03f * 1.03f - 800 * 80 / 160.1f, player_data.final_armor, 2);
		Assert.Equal(4 + 10 * 80 / 160.1f, player_data.final_reload, 3);
		// The x scales run damage, then upgrade, then normal; the repair finish price reads 0.5.
		Assert.True(host.find("armor_damage").transform.localScale.x > host.find("armor_upgrade").transform.localScale.x);
		Assert.True(host.find("armor_upgrade").transform.localScale.x > host.find("armor_normal").transform.localScale.x);
		Assert.Equal(0.5f, player_data.wot_repair_finish_price);
		// Two next taps change the shown tank, whose reload reads 3.8.
		Assert.True(host.tap("button_next") && host.tap("button_next"));
		Assert.Equal(3.8f, player_data.final_reload, 3);
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
	}

	[Fact]
	public void J20_a_purchase_left_unanswered_asks_for_all_data_then_goes_to_server_busy()
	{
		play.garage();
		player_data_download d = host.find("player_data_download").GetComponent<player_data_download>();
		// The download component is pointed at a hanging server after the garage has loaded. After
		// the coin purchase the mask shows, count_num reaches 2 between 9.8 and about 10.1 s, and
		// the game stays out of loading for 4.8 s, then reaches serverbusy within one more second.
		d.server_url = fake.start(path => null);
		Assert.True(host.tap("button_ammo"));
		Assert.True(host.tap("button_direct_coin"));
		Assert.True(play.shown("mask"));
		Assert.False(play.until(() => d.count_num == 2, 9.8f));
		Assert.True(play.until(() => d.count_num == 2, 0.3f));
		Assert.False(play.at("loading", 4.8f));
		Assert.True(play.at("serverbusy", 1));
	}
}
