// The host's scenes: each scene that the scripts name, built from the real scripts with their
// fields set as the scene would set them. Art, models and sounds are blank placeholders.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class scenes
{
	public static string server = "http://127.0.0.1:8080/";
	static int slot;
	static Vector3 ui_origin;

	public static void build(string name)
	{
		slot = 0;
		ui_origin = Vector3.zero;
		switch (name)
		{
			case "logo": logo(); break;
			case "check": check(); break;
			case "update": update(); break;
			case "creat": single<creat_player_net>("creat_player_url", "creat_player"); break;
			case "loading": single<loading>(); break;
			case "serverbusy": single<serverbusy>(); break;
			case "help": help(); break;
			case "main": main(); break;
			case "test_tank3": battle(); break;
			default: Engine.print("no scene " + name); break;
		}
	}

	// --- placeholders ---
	public static GameObject obj(string name, GameObject parent = null, params Type[] parts)
	{
		GameObject o = new GameObject(name);
		if (parent != null) o.transform.parent = parent.transform;
		foreach (Type t in parts) add(o, t);
		return o;
	}
	static Component add(GameObject o, Type t) { return (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(t).Invoke(o, null); }
	public static T add<T>(GameObject o) where T : Component, new() { return o.AddComponent<T>(); }
	public static void set(object script, string field, object value)
	{
		FieldInfo f = script.GetType().GetField(field);
		f.SetValue(script, value is GameObject && f.FieldType != typeof(GameObject) ? ((GameObject)value).GetComponent(f.FieldType) : value);
	}
	static GameObject camera(string name, Vector3 at, string tag = "Untagged")
	{
		GameObject c = obj(name, null, typeof(Camera));
		c.tag = tag;
		c.transform.position = at;
		return c;
	}
	// A tappable button in the next free place of the UI camera's view (the camera at the origin,
	// looking ahead); a slider takes a row of its own below them.
	static GameObject button(string name, GameObject parent)
	{
		GameObject b = obj(name, parent, typeof(Collider), typeof(Renderer));
		b.transform.position = ui_origin + new Vector3(-7.5f + slot % 16, 4 - slot / 16 * 0.9f, 10);
		b.transform.localScale = new Vector3(0.8f, 0.6f, 0.1f);
		slot++;
		return b;
	}
	static GameObject slider(string name, GameObject parent, int row)
	{
		GameObject b = obj(name, parent, typeof(Collider), typeof(Renderer));
		b.transform.position = new Vector3(0, -3.2f - row * 0.9f, 10);
		b.transform.localScale = new Vector3(4, 0.5f, 0.1f);
		return b;
	}
	static TextMesh text(string name, GameObject parent, string value = "")
	{
		TextMesh t = add<TextMesh>(obj(name, parent, typeof(Renderer)));
		t.text = value;
		t.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		return t;
	}
	// Buttons, texts or plain objects for a script's fields of those names.
	static void buttons(object s, GameObject parent, params string[] fields) { foreach (string f in fields) set(s, f, button(f, parent)); }
	static void texts(object s, GameObject parent, params string[] fields) { foreach (string f in fields) set(s, f, text(f, parent)); }
	static void plain(object s, GameObject parent, params string[] fields) { foreach (string f in fields) set(s, f, obj(f, parent, typeof(Renderer))); }
	// What blocks taps while it is up: a screen-wide box in front of the buttons.
	static GameObject blocker(string name, string words)
	{
		GameObject b = obj(name, null, typeof(Collider));
		b.transform.position = new Vector3(0, 0, 5);
		b.transform.localScale = new Vector3(40, 20, 0.1f);
		text(name + "_text", b, words);
		return b;
	}

	static T single<T>(params string[] field_path) where T : MonoBehaviour, new()
	{
		camera("Main Camera", Vector3.zero, "MainCamera");
		T s = add<T>(obj(typeof(T).Name));
		for (int i = 0; i + 1 < field_path.Length; i += 2) set(s, field_path[i], field_path[i + 1]);
		return s;
	}

	// --- menu scenes ---
	static void logo()
	{
		GameObject cam = camera("cam_logo", Vector3.zero, "MainCamera");
		logo l = add<logo>(obj("logo", null, typeof(AudioSource)));
		l.loading_bar = obj("loading_bar", null, typeof(Renderer));
		l.namebar = obj("namebar");
		name_bar n = add<name_bar>(l.namebar);
		n.kj = button("kj", l.namebar);
		n.button_ok = button("button_ok", l.namebar);
		n.nametextmesh = text("nametextmesh", l.namebar);
		logo_all a = add<logo_all>(obj("logo_all"));
		a.lvdai = obj("lvdai", null, typeof(Renderer));
		a.cam_logo = cam;
		a.lvdai_speed = 1;
		a.logo = l;
		add<intro>(obj("intro")).logo_all = a;
	}

	static void check()
	{
		single<check>("check_version_url", server + "check_version", "get_server_url", server + "get_server");
	}

	static void update()
	{
		GameObject cam = camera("Main Camera", Vector3.zero, "MainCamera");
		add<update_game>(cam).button_update = button("button_update", null);
	}

	static void help()
	{
		camera("Main Camera", Vector3.zero, "MainCamera");
		help h = add<help>(obj("help"));
		h.help_all = new GameObject[3];
		for (int i = 0; i < 3; i++) { h.help_all[i] = obj("help_page_" + (i + 1)); text("help_text_" + (i + 1), h.help_all[i], "HELP PAGE " + (i + 1)); }
		h.button_sound = new AudioClip();
	}
}

// The end of the intro animation: its event calls stop_lvdai on logo_all.
public class intro : MonoBehaviour
{
	public logo_all logo_all;
	public float length = 3;
	public System.Collections.IEnumerator Start()
	{
		yield return new WaitForSeconds(length);
		logo_all.stop_lvdai();
	}
}
