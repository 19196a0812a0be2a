/*
 * Checks the in-match HUD of a hosted battle through ingame_ui state, text meshes and the RPCs
 * sent to a joined player's game. ui looks up the ingame_ui component afresh on each use, and tap
 * advances 0.1 s after its buttons. Tests send RPCs on ingame_ui's network view to feed talk and
 * info lines, drive another player's fire with shoot_until, and use uLink.Network join, leave and
 * lose_connection to change who is playing. They cover reload and ammo display, talk, the feed,
 * the scoreboard, fixing and respawning for gems, the clock, quitting, fuel and leaving players.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class hud_tests
{
	static ingame_ui ui { get { return host.find("ingame_ui").GetComponent<ingame_ui>(); } }
	static void tap(params string[] names) { foreach (string n in names) Assert.True(host.tap(n), n); host.run(0.1f); }

	[Fact]
	public void J32_the_hud_shows_reload_ammo_weapon_money_and_clock()
	{
		play.garage();
		player_data.direct_ammo_gem[0] = 1;
		tank_con t = battle_tests.battle("button_deathmatch", false);
		host.run(1.5f);
		// One gem direct shell given before the match shows READY! with count 1 and weapon mark 2;
		// coin and gem texts mirror the player, and the clock starts between 270 and 279.
		Assert.Equal("READY!", play.text("text_reloading"));
		Assert.Equal("1", play.text("text_armor_count"));
		Assert.True(ui.weapon_type_mark[2].activeSelf);
		Assert.Equal(player_data.player_coin.ToString(), play.text("text_coin"));
		Assert.Equal("20", play.text("text_gem"));
		Assert.InRange(int.Parse(play.text("text_time")), 270, 279);
		tap("fire_button");
		// After firing the bar restarts below half; 0.1 s later mark 0 and --- show, and READY!
		// with a full bar must return within tank_reload_time plus half a second.
		Assert.Equal("RELOADING!", play.text("text_reloading"));
		Assert.InRange(ui.reloading_bar.transform.localScale.x, 0, 0.5f);
		host.run(0.1f);
		Assert.True(ui.weapon_type_mark[0].activeSelf);
		Assert.Equal("---", play.text("text_armor_count"));
		Assert.True(play.until(() => play.text("text_reloading") == "READY!", t.tank_reload_time + 0.5f));
		Assert.True(ui.reloading_bar.transform.localScale.x >= 1);
	}

	[Fact]
	public void J33_the_talk_bar_sends_typed_text_to_all_and_marks_new_messages()
	{
		battle_tests.battle();
		host.run(1.5f);
		host.join("enemy");
		tap("button_slide");
		Assert.True(play.shown("talk_bar_all"));
		tap("talk_bar");
		// Selecting talk_bar sets select and typing clears it; button_talk adds the line locally
		// and sends talk_add to player 2's game.
		Assert.True(ui.select);
		host.type("hello all");
		Assert.False(ui.select);
		tap("button_talk");
		Assert.Equal("tester : \nhello all\n", play.text("text_talk"));
		Assert.Contains("player 2's game: talk_add on ui_Camera", Engine.output);
		tap("button_slide");
		Assert.False(play.shown("talk_bar_all"));
		uLink.NetworkView v = ui.GetComponent<uLink.NetworkView>();
		// Six incoming lines mark a new message while the bar is closed; reopening clears the mark
		// and shows the newest first, with 9 or 10 pieces after splitting on newlines, so hello
		// all has dropped out.
		for (int i = 0; i < 6; i++) v.RPC("talk_add", uLink.RPCMode.All, "enemy : \nline " + i);
		Assert.True(ui.new_talk_mark.activeSelf);
		tap("button_slide");
		Assert.False(ui.new_talk_mark.activeSelf);
		string[] lines = play.text("text_talk").Split('\n');
		Assert.Equal("enemy : ", lines[0]);
		Assert.Equal("line 5", lines[1]);
		Assert.InRange(lines.Length, 9, 10);
		Assert.DoesNotContain("hello all", lines);

		// On desktop, after setting Input.down[2], the 22 character line is stored whole but shown
		// wrapped every 10 characters: 10, 10 and 2. Return sends it, and after key t the talk bar
		// must be hidden.
		Application.platform = RuntimePlatform.WindowsPlayer;
		Input.down[2] = true;
		host.run(0.02f);
		host.type("a long line that wraps");
		host.run(0.02f);
		Assert.True(ui.select);
		Assert.Equal("a long line that wraps", ui.string_selftalk);
		Assert.Equal("a long lin\ne that wra\nps", play.text("text_selftalk"));
		host.act("key return");
		Assert.StartsWith("tester : \na", play.text("text_talk"));
		host.act("key t");
		Assert.False(play.shown("talk_bar_all"));
	}

	[Fact]
	public void J34_the_feed_keeps_three_lines_with_their_marks()
	{
		battle_tests.battle();
		uLink.NetworkView v = ui.GetComponent<uLink.NetworkView>();
		v.RPC("update_info", uLink.RPCMode.All, "a", 1);
		v.RPC("update_info", uLink.RPCMode.All, "b", 2);
		v.RPC("update_info", uLink.RPCMode.All, "c", 9);
		v.RPC("update_info", uLink.RPCMode.All, "d", 3);
		Assert.Equal(new[] { "d", "c", "b" }, new[] { play.text("text_info01"), play.text("text_info02"), play.text("text_info03") });
		Assert.Equal(new[] { 3 }, Enumerable.Range(0, 9).Where(i => ui.info_mark01[i].activeSelf));
		Assert.Empty(Enumerable.Range(0, 9).Where(i => ui.info_mark02[i].activeSelf));
		Assert.Equal(new[] { 2 }, Enumerable.Range(0, 9).Where(i => ui.info_mark03[i].activeSelf));
	}

	[Fact]
	public void J35_the_scoreboard_lists_players_and_the_server_sends_its_clock()
	{
		tank_con t = battle_tests.battle();
		host.run(1.5f);
		host.join("enemy");
		// Output is cleared after the join so the update_time check sees only what the next second
		// sent.
		Engine.output.Clear();
		host.run(1);
		tap("button_score");
		Assert.True(play.shown("score_bar"));
		// The local player is listed first; team_mark on row 0 and enemy_mark on row 1 set the two
		// apart. On desktop the board shows only while left shift is held.
		Assert.Equal("tester\nenemy\n", play.text("text_name"));
		Assert.Equal("SCORE:  0\nSCORE:  0\n", play.text("text_score"));
		Assert.Equal("DEAD:  0\nDEAD:  0\n", play.text("text_dead"));
		Assert.True(ui.team_mark[0].activeSelf);
		Assert.True(ui.enemy_mark[1].activeSelf);
		Assert.False(ui.team_mark[1].activeSelf);
		Assert.Contains("player 2's game: update_time on ui_Camera", Engine.output);
		tap("button_score");
		Assert.False(play.shown("score_bar"));
		Application.platform = RuntimePlatform.WindowsPlayer;
		host.act("hold left shift");
		Assert.True(play.shown("score_bar"));
		host.act("release left shift");
		Assert.False(play.shown("score_bar"));
	}

	// Player 2 fires at our tank until the condition holds.
	static void shoot_until(System.Func<bool> done)
	{
		// At most 12 rounds of player 2 firing, 4.5 s apart, about 54 s in all, before done must
		// hold.
		for (int i = 0; i < 12 && !done(); i++) { host.act("fire 2"); host.run(4.5f); }
		Assert.True(done());
	}

	[Fact]
	public void J34_J36_another_players_shots_bring_the_fix_button_and_their_kill_to_the_feed()
	{
		tank_con t = battle_tests.battle();
		host.run(1.5f);
		tank_con copy = host.join("enemy")[0];
		// At half hp or less the fix button appears; fixing costs tank_fix_price_ingame gems and
		// restores full hp. The second time it stays hidden, still so after 30 s with in-game gems
		// one short of the price.
		shoot_until(() => t.tank_cur_hp <= t.tank_hp / 2);
		Assert.True(play.until(() => play.shown("button_fix"), 1));
		tap("button_fix");
		Assert.True(play.until(() => t.tank_cur_hp == t.tank_hp, 2));
		Assert.Equal(20 - player_data.tank_fix_price_ingame, player_data.player_gem);
		Assert.Equal("tester FIXED HIS TANK!", play.text("text_info01"));
		shoot_until(() => t.tank_cur_hp <= t.tank_hp / 2);
		Assert.False(play.shown("button_fix"));
		player_data_ingame.player_gem = player_data.tank_fix_price_ingame - 1;
		host.run(30);
		Assert.False(play.shown("button_fix"));

		// The kill is credited to the copy's score with info mark 0, and the tank must respawn
		// within tank_dead_time plus one second.
		shoot_until(() => t.dead);
		Assert.Equal("enemy  KILLED  tester  WITH  ", play.text("text_info01"));
		Assert.True(ui.info_mark01[0].activeSelf);
		Assert.Equal(1, copy.player_score);
		Assert.True(play.until(() => !t.dead, t.tank_dead_time + 1));
	}

	[Fact]
	public void J37_respawn_is_bought_with_gems_when_dead()
	{
		tank_con t = battle_tests.battle();
		host.run(1.5f);
		// Zero hp offers respawn at wot_reborn_price, taken from the in-game 20 gems; one gem
		// short, the button stays hidden and the tank dead after 2 s.
		t.tank_cur_hp = 0;
		Assert.True(play.until(() => play.shown("button_reborn"), 1));
		Assert.Equal(player_data.wot_reborn_price.ToString(), play.text("reborn_price_text"));
		tap("button_reborn");
		Assert.True(play.until(() => !t.dead, 1));
		Assert.Equal(20 - player_data.wot_reborn_price, player_data_ingame.player_gem);

		t = battle_tests.battle();
		player_data_ingame.player_gem = player_data.wot_reborn_price - 1;
		host.run(1.5f);
		t.tank_cur_hp = 0;
		host.run(2);
		Assert.False(play.shown("button_reborn"));
		Assert.True(t.dead);
	}

	[Fact]
	public void J38_the_clock_runs_out_reports_the_score_shows_rewards_and_returns_to_the_garage()
	{
		tank_con t = battle_tests.battle();
		// The clock starts between 275 and 280; a second player joining moves it to between 305
		// and 310.
		Assert.InRange(ui.time_left, 275, 280);
		uLink.Network.join(new uLink.NetworkPlayer(2));
		Assert.InRange(ui.time_left, 305, 310);
		int coin = player_data.player_coin;
		// Score 2 and a nearly spent clock end the match within 3 s: the HUD hides, experience
		// shows 3, and the reward above 150 is added to the coins after main loads.
		t.player_score = 2;
		ui.time_left = 0.1f;
		Assert.True(play.until(() => play.shown("battle_end_bar"), 3));
		Assert.False(play.shown("ui_all"));
		Assert.Equal("3", play.text("final_player_exp_textmesh"));
		int reward = int.Parse(play.text("final_player_coin_textmesh"));
		Assert.True(reward > 150);
		Assert.True(play.at("main", 8));
		Assert.True(play.until(() => player_data.player_coin == coin + reward, 5));
	}

	[Fact]
	public void J38_quitting_reports_score_0_and_a_lost_connection_ends_the_battle()
	{
		tank_con t = battle_tests.battle();
		int coin = player_data.player_coin;
		t.player_score = 2;
		// Quitting stops the server, removes every registered game and pays 150 coins, as if the
		// score of 2 were 0.
		tap("button_quit");
		Assert.False(uLink.Network.isServer);
		Assert.Empty(uLink.MasterServer.games.Values.SelectMany(g => g));
		Assert.True(play.at("main", 4));
		Assert.True(play.until(() => player_data.player_coin == coin + 150, 5));

		t = battle_tests.battle();
		Application.platform = RuntimePlatform.WindowsPlayer;
		// Escape on desktop ends the game; a lost connection shows the disconnect line and the end
		// bar before main loads.
		host.act("key escape");
		Assert.True(ui.game_end);
		Assert.True(play.at("main", 4));

		t = battle_tests.battle();
		t.player_score = 1;
		uLink.Network.lose_connection();
		Assert.Equal("DISCONNECT FROM SERVER!", play.text("text_info01"));
		Assert.True(play.until(() => play.shown("battle_end_bar"), 3));
		Assert.True(play.at("main", 8));
	}

	[Fact]
	public void J39_fuel_is_used_40_seconds_in_and_running_out_quits()
	{
		battle_tests.battle();
		// Field 4 of all_player_data holds the fuel; it is unchanged after 35 s and must drop by 3
		// within the following 3 s.
		int oil = int.Parse(player_data.all_player_data[4]);
		host.run(35);
		Assert.Equal(oil.ToString(), player_data.all_player_data[4]);
		Assert.True(play.until(() => player_data.all_player_data[4] == (oil - 3).ToString(), 3));
		tap("button_quit");
		Assert.True(play.at("main", 4));
		host.run(2);
		battle_tests.battle("button_deathmatch", false);
		// use_oil_ingame is posted until the server answers -99; field 4 must then read -99 within
		// 42 s, ending the game and returning to main.
		while (play.post("use_oil_ingame") != "-99") {}
		Assert.True(play.until(() => player_data.all_player_data[4] == "-99", 42));
		Assert.True(ui.game_end);
		Assert.True(play.at("main", 4));
	}

	[Fact]
	public void J40_a_leaving_player_is_announced_and_removed()
	{
		tank_con t = battle_tests.battle();
		host.run(1.5f);
		tank_con copy = host.join("enemy")[0];
		host.run(1);
		// Player 2 leaving is announced and its copy destroyed 0.1 s later; a destroyed Unity
		// object compares false, which Assert.False on copy relies on, and no enemy tank without a
		// holder may remain.
		uLink.Network.leave(new uLink.NetworkPlayer(2));
		Assert.Equal("enemy LEAVED GAME!", play.text("text_info01"));
		host.run(0.1f);
		Assert.False(copy);
		Assert.DoesNotContain(Engine.objects, o => o.GetComponent<tank_con>() && o.GetComponent<tank_con>().player_name == "enemy" && !o.GetComponent<uLink.NetworkView>().holder.HasValue);

		tank_con second = host.join("second")[0], third = host.join("third")[0];
		// New joiners get owner ids 3 and 4; removing 2 again and 3 must destroy only the second
		// player's tank.
		Assert.Equal(new[] { 3, 4 }, new[] { second, third }.Select(x => x.GetComponent<uLink.NetworkView>().owner.id));
		uLink.Network.leave(new uLink.NetworkPlayer(2));
		uLink.Network.leave(new uLink.NetworkPlayer(3));
		host.run(0.1f);
		Assert.False(second);
		Assert.True(third);
	}
}
