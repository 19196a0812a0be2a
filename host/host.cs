// The host: the start of the game. It plays the engine's part (the scenes built from the scripts
// and the frame loop) and the device's: each line of standard input is a device action.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class host
{
	public static void Main(string[] args)
	{
		string server = "http://127.0.0.1:8080/";
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--server") server = args[i + 1];
			else if (args[i] == "--prefs") PlayerPrefs.load(args[i + 1]);
			else if (args[i] == "--platform") Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]);
		}
		start(server);
		string line;
		while ((line = Console.ReadLine()) != null) act(line);
	}

	public static void start(string server)
	{
		scenes.server = server.EndsWith("/") ? server : server + "/";
		Engine.build_scene = scenes.build;
		Engine.load("logo");
	}

	public static void run(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / Engine.step); i++) Engine.frame();
	}

	// One device action: tap NAME [x], touch X Y, swipe X1 Y1 X2 Y2 S, click X Y, key K, hold K,
	// release K (K a key, or "mouse N" a mouse button), axis NAME V, mouse X Y, tilt X Y Z, type TEXT,
	// wait S, look, pause; another player's game: game NAME MODE [FIELD] [EXP] [PLAYERS] [LIMIT]; in a
	// match, other players: join NAME [GROUP] [METERS], leave PLAYER, fire PLAYER, and disconnect
	// (this game's connection is lost).
	public static void act(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		Func<int, float> f = i => float.Parse(w[i], CultureInfo.InvariantCulture);
		Func<int, int, int> n = (i, otherwise) => w.Length > i ? (int)f(i) : otherwise;
		switch (w[0])
		{
			case "tap": tap(w[1], w.Length > 2 ? f(2) : 0.5f); break;
			case "touch": touch(new Vector2(f(1), f(2))); break;
			case "swipe": swipe(new Vector2(f(1), f(2)), new Vector2(f(3), f(4)), f(5)); break;
			case "click": click(new Vector3(f(1), f(2), 0), 0); break;
			case "rclick": click(new Vector3(f(1), f(2), 0), 1); break;
			case "key": Input.keys_down.Add(key(w)); Engine.frame(); Input.keys_up.Add(key(w)); Engine.frame(); break;
			case "hold": hold(key(w), true); break;
			case "release": hold(key(w), false); break;
			case "axis": Input.axes[string.Join(" ", w.Skip(1).Take(w.Length - 2))] = f(w.Length - 1); Engine.frame(); break;
			case "mouse": Input.mousePosition = new Vector3(f(1), f(2), 0); Engine.frame(); break;
			case "tilt": Input.acceleration = new Vector3(f(1), f(2), f(3)); Engine.frame(); break;
			case "type": type(w.Length > 1 ? line.Trim().Substring(5) : ""); break;
			case "wait": run(f(1)); break;
			case "look": Console.Write(look()); break;
			case "pause": Engine.broadcast("OnApplicationPause", true); Engine.frame(); break;
			case "game": game(w[1], w[2], n(3, 0), n(4, 0), n(5, 1), n(6, 8)); break;
			case "join": case "leave": case "fire": case "disconnect":
				if (find("cam_con.tank_con") == null) { Engine.print(w[0] + " needs a match"); break; }
				if (w[0] == "join") join(w[1], w.Length > 2 ? w[2] : "aaa", w.Length > 3 ? f(3) : 15);
				else if (w[0] == "leave") uLink.Network.leave(new uLink.NetworkPlayer((int)f(1)));
				else if (w[0] == "fire") fire((int)f(1));
				else uLink.Network.lose_connection();
				Engine.frame();
				break;
			default: Engine.print("unknown action: " + line); break;
		}
	}
	static string key(string[] w) { return string.Join(" ", w.Skip(1)); }
	static void hold(string k, bool down)
	{
		if (k.StartsWith("mouse ")) { int b = int.Parse(k.Substring(6)); Input.held[b] = down; (down ? Input.down : Input.up)[b] = true; }
		else if (down) { Input.keys.Add(k); Input.keys_down.Add(k); }
		else { Input.keys.Remove(k); Input.keys_up.Add(k); }
		Engine.frame();
	}

	// Another player hosts a game of a mode (deathmatch, teamfight, legionswar): registered, as
	// network_manager registers ours, at every master server that the garage's game_start named.
	public static void game(string name, string mode, int field, int exp, int players, int limit)
	{
		if (player_data.wot_masterserver == null) { Engine.print("game needs the garage's master servers"); return; }
		uLink.HostData h = new uLink.HostData { gameType = mode == "deathmatch" ? "wot_deathmatch" : "wot_teamfight", gameName = name,
			comment = field + "/" + exp, connectedPlayers = players, playerLimit = limit };
		foreach (string m in player_data.wot_masterserver) uLink.MasterServer.at(m + ":23466").Add(h);
	}

	// Another player (2, 3, ...) joins with a tank some meters ahead of our gun: this game's copy of it,
	// and the one that player's own game holds, which plays them.
	public static tank_con[] join(string name, string group = "aaa", float meters = 15)
	{
		GameObject prefab = find("network_manager").GetComponent<network_manager>().tank_all[1];
		uLink.NetworkPlayer p = uLink.Network.next_player();
		uLink.Network.join(p);
		GameObject copy = uLink.Network.instantiate_for(p, prefab, new Vector3(0, 5, 0), prefab.transform.rotation);
		GameObject theirs = uLink.Network.copy_for(p, copy.GetComponent<uLink.NetworkView>());
		theirs.GetComponent<uLink.NetworkView>().RPC("setup_tank", uLink.RPCMode.AllBuffered, group, name, 70 + p.id, 300);
		run(0.5f);
		Transform gun = find("cam_con.tank_con").GetComponent<tank_con>().paoguan.transform;
		Vector3 ahead = gun.position - gun.up * meters;
		theirs.transform.position = new Vector3(ahead.x, 1, ahead.z);
		run(1.5f);
		Engine.print(name + " is player " + p.id);
		return new[] { copy.GetComponent<tank_con>(), theirs.GetComponent<tank_con>() };
	}

	// Player N's game fires at our tank: their own tank turns its turret and gun to ours and fires.
	public static void fire(int n)
	{
		tank_con t = Engine.scripts().OfType<tank_con>().FirstOrDefault(x => x.GetComponent<uLink.NetworkView>().owner.id == n && x.GetComponent<uLink.NetworkView>().isMine);
		if (t == null) { Engine.print("no player " + n); return; }
		Vector3 to = find("cam_con.tank_con").transform.position - t.paoguan.transform.position;
		t.paotai.transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0, to.z)) * Quaternion.Euler(-90, 0, 0);
		t.paoguan.transform.rotation = Quaternion.LookRotation(to) * Quaternion.Euler(-90, 0, 0);
		Engine.send(t, "tank_fire");
	}

	// Typing goes to the on-screen keyboard when one is open on a phone, else to the focused text field.
	public static void type(string text)
	{
		TouchScreenKeyboard k = TouchScreenKeyboard.current;
		bool phone = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		if (phone && k != null && !k.done) { k.text = text; k.done = true; }
		else GUI.typed += text;
		Engine.frame();
	}

	// The object that a script's field of that name holds (SCRIPT.FIELD or FIELD), else one so named.
	public static GameObject find(string name)
	{
		string[] parts = name.Split('.');
		foreach (MonoBehaviour mb in Engine.scripts())
		{
			if (parts.Length == 2 && mb.GetType().Name != parts[0]) continue;
			FieldInfo fi = mb.GetType().GetField(parts[parts.Length - 1]);
			object v = fi == null ? null : fi.GetValue(mb);
			if (v is Component && (Component)v) return ((Component)v).gameObject;
			if (v is GameObject && (GameObject)v) return (GameObject)v;
		}
		return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
	}

	// Where on the screen the object can be tapped: a GUI texture's inset, or a point of its collider
	// that a camera's ray reaches first.
	public static Vector3? screen_point(GameObject o, float across)
	{
		if (o == null || !o.activeInHierarchy) return null;
		GUITexture g = o.guiTexture;
		if (g && g.enabled) return new Vector3(g.pixelInset.x + g.pixelInset.width * across, g.pixelInset.y + g.pixelInset.height / 2, 0);
		Collider c = o.collider;
		if (!c || !c.enabled) return null;
		Vector3 at = c.bounds.center + new Vector3((across - 0.5f) * c.bounds.size.x * 0.98f, 0, 0);
		foreach (Camera cam in Engine.objects.Where(x => x.activeInHierarchy).Select(x => x.camera).Where(x => x && x.enabled))
		{
			Vector3 p = cam.WorldToScreenPoint(at);
			RaycastHit hit;
			if (p.z > 0 && Physics.Raycast(cam.ScreenPointToRay(p), out hit, 100) && hit.collider == c) return p;
		}
		return null;
	}

	public static bool tap(string name, float across = 0.5f)
	{
		Vector3? p = screen_point(find(name), across);
		if (p == null) { Engine.print("can't tap " + name); return false; }
		press(p.Value, 0);
		return true;
	}

	// A tap: finger and mouse down in one frame, up in the next.
	static void press(Vector3 p, int button)
	{
		Input.mousePosition = p;
		Input.down[button] = Input.held[button] = true;
		if (button == 0) Input.touch_list.Add(new Touch { fingerId = 9, position = p, phase = TouchPhase.Began });
		Engine.frame();
		Input.up[button] = true;
		Input.held[button] = false;
		if (button == 0) set_touch(9, p, TouchPhase.Ended);
		Engine.frame();
	}
	static void click(Vector3 p, int button) { press(p, button); }
	static void touch(Vector2 p) { press(p, 0); }

	static void set_touch(int finger, Vector2 p, TouchPhase phase)
	{
		Input.touch_list.RemoveAll(t => t.fingerId == finger);
		Input.touch_list.Add(new Touch { fingerId = finger, position = p, phase = phase });
	}

	// A finger held and moved from one point to another over some seconds.
	public static void swipe(Vector2 from, Vector2 to, float seconds)
	{
		set_touch(1, from, TouchPhase.Began);
		Engine.frame();
		int n = Math.Max(1, (int)Math.Round(seconds / Engine.step));
		for (int i = 1; i <= n; i++) { set_touch(1, Vector2.Lerp(from, to, (float)i / n), TouchPhase.Moved); Engine.frame(); }
		set_touch(1, to, TouchPhase.Ended);
		Engine.frame();
	}

	// What the screen shows: the scene, the texts of active objects and what can be tapped.
	public static string look()
	{
		List<GameObject> live = Engine.objects.Where(o => o.activeInHierarchy).ToList();
		string s = "scene " + Application.loadedLevelName + "\n";
		foreach (GameObject o in live)
		{
			TextMesh t = o.GetComponent<TextMesh>();
			if (t && t.text != "" && (!o.renderer || o.renderer.enabled)) s += "  " + o.name + ": " + t.text.Replace("\n", " | ") + "\n";
		}
		s += "  buttons: " + string.Join(", ", live.Where(o => screen_point(o, 0.5f) != null).Select(o => o.name)) + "\n";
		mark_sys m = live.Select(o => o.GetComponent<mark_sys>()).FirstOrDefault(x => x);
		if (m) s += "  marked: " + string.Join(", ", marked(m.enemy, m.view_position, m.enemy_name_all, m.view_distance).Concat(marked(m.player, m.player_view_position, m.player_name_all, float.MaxValue))) + "\n";
		return s;
	}
	// The tanks whose markers mark_sys puts on the screen.
	static IEnumerable<string> marked(GameObject[] tanks, Vector3[] at, string[] names, float far)
	{
		return Enumerable.Range(0, Math.Min(tanks.Length, at.Length)).Where(i => tanks[i] && at[i].z > 1 && at[i].z < far && at[i].x >= 0 && at[i].x <= 1 && at[i].y >= 0 && at[i].y <= 1).Select(i => names[i]);
	}
}
