// Test helpers: a game server stand-in on a free loopback port, a fresh engine, and the device.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class play
{
	static string shared;

	// A server stand-in of its own (started once for the shared one).
	public static string server(params string[] settings)
	{
		if (settings.Length == 0 && shared != null) return shared;
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		new Thread(() => game_server.Main(new[] { "--port", port.ToString() }.Concat(settings).ToArray())) { IsBackground = true }.Start();
		string url = "http://127.0.0.1:" + port + "/";
		HttpClient c = new HttpClient();
		for (int i = 0; i < 100; i++)
		{
			try { c.GetStringAsync(url + "game_rating").Wait(); break; }
			catch (Exception) { Thread.Sleep(100); }
		}
		if (settings.Length == 0) shared = url;
		return url;
	}

	// A fresh device and engine, opening a scene (the game's start is logo).
	public static void open(string scene, string url = null, RuntimePlatform platform = RuntimePlatform.Android)
	{
		uLink.Network.Disconnect();
		PlayerPrefs.values.Clear();
		PlayerPrefs.file = null;
		Application.opened.Clear();
		Application.platform = platform;
		Engine.errors.Clear();
		Engine.output.Clear();
		GUI.typed = "";
		TouchScreenKeyboard.current = null;
		Input.touch_list.Clear();
		Input.keys.Clear();
		Input.axes.Clear();
		player_data.notfirst_entergame = false;
		player_data.data_ready = false;
		player_data.player_cur_tank = 0;
		player_data.player_server = "http://127.0.0.1:9/";
		uLink.MasterServer.games.Clear();
		scenes.server = url ?? "http://127.0.0.1:9/";
		Engine.build_scene = scenes.build;
		Engine.load("logo");
		Engine.frame();
		if (scene != "logo") { Engine.load(scene); Engine.frame(); }
	}

	// Runs frames until the condition holds, at most some seconds of game time.
	public static bool until(Func<bool> condition, float seconds = 60)
	{
		for (float t = 0; t < seconds; t += Engine.step)
		{
			if (condition()) return true;
			Engine.frame();
		}
		return condition();
	}
	public static bool at(string scene, float seconds = 60) { return until(() => Application.loadedLevelName == scene, seconds); }

	// A new player in the garage, its data loaded.
	public static void garage(string url = null)
	{
		open("check", url ?? server());
		player_data.player_name = "tester";
		Assert.True(at("main"));
		Assert.True(until(() => player_data.data_ready));
		host.run(0.1f);
	}

	// A request of the game's own, straight to the server (as a match would make it).
	public static string post(string path, params string[] fields)
	{
		var form = new System.Collections.Generic.Dictionary<string, string> { { "game_code", logo.game_code }, { "player_id", player_data.player_id.ToString() } };
		for (int i = 0; i + 1 < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
		return new HttpClient().PostAsync(player_data.player_server + path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
	}
	// The garage again, as after a match.
	public static void reenter()
	{
		Engine.load("main");
		host.run(0.02f);
		Assert.True(until(() => player_data.data_ready));
		host.run(0.1f);
	}

	public static string text(string field) { return ((TextMesh)host.find(field).GetComponent<TextMesh>()).text; }
	public static bool shown(string field) { GameObject o = host.find(field); return o != null && o.activeInHierarchy; }
}

// A server that answers each path as told; a null answer is never sent (the request hangs).
public static class fake
{
	public static string start(Func<string, string> answer)
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		HttpListener h = new HttpListener();
		h.Prefixes.Add("http://127.0.0.1:" + port + "/");
		h.Start();
		new Thread(() =>
		{
			while (true)
			{
				HttpListenerContext c = h.GetContext();
				string a = answer(c.Request.Url.AbsolutePath.Trim('/'));
				if (a == null) continue;
				byte[] b = System.Text.Encoding.UTF8.GetBytes(a);
				c.Response.OutputStream.Write(b, 0, b.Length);
				c.Response.Close();
			}
		}) { IsBackground = true }.Start();
		return "http://127.0.0.1:" + port + "/";
	}
}
