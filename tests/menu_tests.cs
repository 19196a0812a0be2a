/*
 * Drives the menu scenes end to end through the play and host helpers. Each test opens a fresh
 * engine with play.open, feeds it taps, typing, clicks or tilts, then runs game time with
 * play.until, play.at or host.run and checks shown objects, text meshes, PlayerPrefs and
 * player_data. Many timing checks come in pairs: a false result just before a deadline and a true
 * one just after it pin a delay to a narrow window.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class menu_tests
{
	[Fact]
	public void J1_intro_asks_a_new_player_for_a_name_and_sends_a_saved_one_to_check()
	{
		// Set before play.open, so anything the logo reads while it starts sees four cores.
		SystemInfo.processorCount = 4;
		play.open("logo");
		Assert.Equal("1.0.0", logo.game_version);
		Assert.Equal("YOUR-ULINK-LICENSE-KEY", uLink.Network.licenseKey);
		Assert.True(play.shown("loading_bar"));
		// No name bar within 7.85 s of game time, then one within 0.2 s more, so it appears
		// between 7.85 and about 8.05 seconds after the logo opens, by which time the loading bar
		// is gone.
		Assert.False(play.until(() => play.shown("namebar"), 7.85f));
		Assert.True(play.until(() => play.shown("namebar"), 0.2f));
		Assert.False(play.shown("loading_bar"));
		Assert.Contains(Engine.output, l => l.Contains("GooglePlayDownloader"));
		// play.open clears PlayerPrefs, so these values are the defaults a first start writes:
		// invert_y 1, music 1, sensitivity 0.3, graphic 0.33.
		Assert.Equal(1, PlayerPrefs.GetInt("invert_y"));
		Assert.Equal(1, PlayerPrefs.GetInt("music"));
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("sensitivity"));
		Assert.Equal(0.33f, PlayerPrefs.GetFloat("graphic"));

		// A player made in one start is kept in the PlayerPrefs file for the next.
		string kept = System.IO.Path.GetTempFileName();
		// Deleting the new temp file leaves only its path, so the first load finds no saved prefs.
		System.IO.File.Delete(kept);
		play.open("logo", play.server());
		// load comes after play.open because open clears the values and sets file to null; the
		// same holds for the second open, so the second load is what brings the saved player back.
		PlayerPrefs.load(kept);
		Assert.True(play.until(() => play.shown("namebar"), 9));
		// The name is typed and confirmed, which takes this new player to the garage scene main
		// within five seconds.
		host.act("tap kj");
		host.type("Keeper");
		host.act("tap button_ok");
		Assert.True(play.at("main", 5));
		play.open("logo", play.server());
		PlayerPrefs.load(kept);
		// With the reloaded prefs the start reaches check within nine seconds. player_name reads
		// test there, and the garage text shows Keeper only once data_ready is set and another 0.1
		// s has run.
		Assert.True(play.at("check", 9));
		Assert.Equal("test", player_data.player_name);
		Assert.True(play.at("main", 5));
		Assert.True(play.until(() => player_data.data_ready));
		host.run(0.1f);
		Assert.Equal("Keeper", play.text("player_name_textmesh"));
	}

	/// <summary>
	/// Opens the logo on the given platform, waits for the name bar and taps its field kj, leaving
	/// name entry open for the caller.
	/// </summary>
	static void to_name_bar(RuntimePlatform platform)
	{
		play.open("logo", null, platform);
		Assert.True(play.until(() => play.shown("namebar"), 9));
		Assert.True(host.tap("kj"));
	}

	[Fact]
	public void J2_an_accepted_name_shows_ok_and_reaches_check()
	{
		to_name_bar(RuntimePlatform.Android);
		// On Android the touch keyboard opens holding only a cursor bar; after typing and 0.1 s
		// the name is accepted, shown and stored, and ok leads to check within a second.
		Assert.Equal("|", TouchScreenKeyboard.current.text);
		host.type("Tanker7");
		host.run(0.1f);
		Assert.True(play.shown("button_ok"));
		Assert.Equal("Tanker7", player_data.player_name);
		Assert.Equal("Tanker7", play.text("nametextmesh"));
		Assert.True(host.tap("button_ok"));
		Assert.True(play.at("check", 1));
	}

	[Fact]
	public void J2_empty_cursor_and_refused_names_leave_ok_hidden()
	{
		to_name_bar(RuntimePlatform.WindowsPlayer);
		// On a Windows player a click at 5,5 ends entry; with no name typed, ok stays hidden and
		// the text is empty.
		host.act("click 5 5");
		Assert.False(play.shown("button_ok"));
		Assert.Equal("", play.text("nametextmesh"));
		// A slash, a comma or a question mark each gets the name refused.
		foreach (string refused in new[] { "a/b", "x,y", "who?" })
		{
			Assert.True(host.tap("kj"));
			host.type(refused);
			host.act("click 5 5");
			Assert.False(play.shown("button_ok"));
		}
		Application.platform = RuntimePlatform.Android;
		Assert.True(host.tap("kj"));
		// A type action on Android with no text given also leaves ok hidden.
		host.act("type");
		Assert.False(play.shown("button_ok"));
		Application.platform = RuntimePlatform.WindowsPlayer;
		Assert.True(host.tap("kj"));
		// The 19-character name is accepted but cut to its first 12 characters, averyverylon.
		host.type("averyverylongname99");
		host.act("click 5 5");
		Assert.True(play.shown("button_ok"));
		Assert.Equal("averyveryl" + "on", player_data.player_name);
		// An accepted name edited into a refused one hides ok again.
		Assert.True(host.tap("kj"));
		host.type("a/b");
		host.act("click 5 5");
		Assert.False(play.shown("button_ok"));
		// An accepted name edited on a phone's own keys, past its closed keyboard, to a refused one.
		Application.platform = RuntimePlatform.Android;
		Assert.True(host.tap("kj"));
		host.type("Tanker7");
		host.type("ab!");
		// Touching away ends entry on the phone; after the second typing, with its exclamation
		// mark, ok must stay hidden.
		host.act("touch 5 5");
		Assert.False(play.shown("button_ok"));
	}

	[Fact]
	public void J6_loading_opens_the_level_it_was_given()
	{
		play.open("logo");
		// levelname is set after the logo opens and before loading is entered; help arrives
		// between 0.12 and 0.2 s later, on its first page.
		loading.levelname = "help";
		Engine.load("loading");
		Assert.False(play.at("help", 0.12f));
		Assert.True(play.at("help", 0.2f));
		Assert.True(play.shown("help_page_1"));
	}

	[Fact]
	public void J7_server_busy_returns_to_check_after_eight_seconds()
	{
		play.open("serverbusy");
		// levelname turns to check only after 7.85 s; loading then opens within 0.2 s, and check
		// follows within one more second.
		Assert.False(play.until(() => loading.levelname == "check", 7.85f));
		Assert.True(play.at("loading", 0.2f));
		Assert.True(play.at("check", 1));
	}

	[Fact]
	public void J17_help_shows_each_page_in_turn_then_the_garage()
	{
		play.open("help");
		// The first click shows page 2 and hides page 1; two more clicks end in main.
		host.act("click 10 10");
		Assert.True(play.shown("help_page_2"));
		Assert.False(play.shown("help_page_1"));
		host.act("click 10 10");
		host.act("click 10 10");
		Assert.True(play.at("main", 1));
	}

	[Fact]
	public void J23_music_volume_follows_the_setting_every_second()
	{
		play.open("main");
		player_data.music = 0;
		// Checked just past each second, so a change to player_data.music reaches the audio volume
		// at the next once-a-second update.
		host.run(1.1f);
		Assert.Equal(0, host.find("audio_manager").audio.volume);
		player_data.music = 1;
		host.run(1);
		Assert.Equal(1, host.find("audio_manager").audio.volume);
	}

	[Fact]
	public void J43_effects_spawn_animate_fade_and_puff_and_the_garage_tilts()
	{
		play.open("main");
		// Three seconds of tilt along x move the camera to about 1.67 (one decimal); acceleration
		// is zeroed afterwards so the tilt does not carry into the battle.
		host.act("tilt 1 0 0");
		host.run(3);
		Assert.Equal(1.67f, Camera.main.transform.position.x, 1);
		Assert.Equal(940, Terrain.activeTerrain.detailObjectDistance);
		Input.acceleration = Vector3.zero;

		battle_tests.battle();
		explosion_manager e = host.find("explosion_manager").GetComponent<explosion_manager>();
		Assert.False(e.explosion_hit.activeSelf);

		// A hit at height 5 spawns its effect at y 3; after 0.3 s the sheet offset is 0.75,0.5,
		// and by 0.8 s the effect is inactive.
		e.do_hit(new Vector3(1, 5, 1));
		GameObject hit = Engine.objects.First(o => o.name == "explosion_hit(Clone)");
		Assert.Equal(3, hit.transform.position.y, 3);
		host.run(0.3f);
		Renderer sheet = hit.GetComponentInChildren(typeof(Renderer)).renderer;
		Assert.Equal(new Vector2(0.75f, 0.5f), sheet.material.GetTextureOffset("_MainTex"));
		host.run(0.5f);
		Assert.False(hit.activeSelf);

		// do_nuke with 20 spawns 20 big smoke trails and a cloud. After five seconds the smoke is
		// opaque and the bomb texture has scrolled below -0.3; after eleven the smoke alpha is
		// under 0.95, the trails are gone and no engine errors were logged.
		e.do_nuke(Vector3.zero, 20);
		Assert.Equal(20, Engine.objects.Count(o => o.name == "smoke_trail_big(Clone)"));
		GameObject cloud = Engine.objects.First(o => o.name == "smork_nuke(Clone)");
		nuke n = cloud.GetComponent<nuke>();
		host.run(5);
		Assert.Equal(1, n.smoke_01.renderer.material.color.a);
		Assert.True(n.nuke_bomb.renderer.material.mainTextureOffset.y < -0.3f);
		host.run(6);
		Assert.True(n.smoke_01.renderer.material.color.a < 0.95f);
		Assert.Equal(0, Engine.objects.Count(o => o.name == "smoke_trail_big(Clone)"));
		Assert.Empty(Engine.errors);
	}
}
