// Stand-in for the Unity engine (UnityEngine): the player loop, messages, coroutines, invokes,
// scenes, time, settings and the small static services the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	// The engine's own part: the host drives it frame by frame.
	public static class Engine
	{
		public static List<GameObject> objects = new List<GameObject>();
		public static bool building;
		public static Action<string> build_scene;
		public static List<string> output = new List<string>();
		public static List<string> errors = new List<string>();
		public static float step = 0.02f;
		public static int frame_count;
		internal static string next_level;
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<Invoked> invokes = new List<Invoked>();
		internal static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		internal static List<WWW> requests = new List<WWW>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal class Invoked { public MonoBehaviour owner; public string method; public float at, every; }

		public static void print(string line) { output.Add(line); Console.WriteLine(line); }
		internal static void error(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			errors.Add(e.ToString());
			Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static IEnumerable<GameObject> tree(GameObject root)
		{
			yield return root;
			foreach (Transform t in root.transform.children.ToList()) foreach (GameObject o in tree(t.gameObject)) yield return o;
		}
		static bool alive(GameObject o) { return !o.destroyed && o.activeInHierarchy; }
		// The game whose script runs now (see GameObject.away), and what that game sees.
		internal static int? world;
		internal static bool seen(GameObject o, int? game) { return o.away == game || (o.away == null && !o.networked); }
		internal static bool seen(GameObject o) { return seen(o, world); }
		public static List<MonoBehaviour> scripts() { return objects.Where(alive).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList(); }

		// Sends a message to one script; a method that yields runs as a coroutine.
		public static object send(MonoBehaviour mb, string name, params object[] args)
		{
			string key = mb.GetType().FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) methods[key] = m = mb.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (m == null || mb.destroyed) return null;
			int? was = world;
			world = mb.gameObject.away;
			try
			{
				object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
				return r is IEnumerator ? start_routine(mb, (IEnumerator)r) : r;
			}
			catch (Exception e) { error(e); return null; }
			finally { world = was; }
		}
		// Sends a message to every enabled script of the live scene.
		public static void broadcast(string name, params object[] args)
		{
			foreach (MonoBehaviour mb in scripts()) if (mb.enabled && alive(mb.gameObject)) send(mb, name, args);
		}

		internal static void wake_script(MonoBehaviour mb)
		{
			if (mb == null || mb.awake) return;
			mb.awake = true;
			send(mb, "Awake");
			send(mb, "Main");
			if (mb.enabled) send(mb, "OnEnable");
		}
		// Brings to life the scripts of what has just become active under root.
		public static void wake(GameObject root, List<GameObject> before = null)
		{
			if (building) return;
			foreach (GameObject o in tree(root).ToList())
			{
				if (!alive(o) || (before != null && before.Contains(o))) continue;
				foreach (MonoBehaviour mb in o.components.OfType<MonoBehaviour>().ToList())
					if (!mb.awake) wake_script(mb);
					else if (mb.enabled) send(mb, "OnEnable");
			}
		}

		// Unity's serializer never leaves a public array or string of a script null.
		internal static void init_fields(Component c)
		{
			if (!(c is MonoBehaviour)) return;
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (f.IsNotSerialized || f.GetValue(c) != null) continue;
				if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType == typeof(string)) f.SetValue(c, "");
			}
		}

		// A prefab: kept out of the scene, only copied.
		public static GameObject asset(GameObject o)
		{
			o.asset = true;
			foreach (GameObject d in tree(o)) objects.Remove(d);
			return o;
		}

		static MethodInfo clone_method = typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);
		internal static GameObject copy(GameObject src, out Dictionary<object, object> map)
		{
			map = new Dictionary<object, object>();
			GameObject root = copy_tree(src, map, "(Clone)");
			foreach (object o in map.Values.ToList())
			{
				if (!(o is Component)) continue;
				for (Type t = o.GetType(); t != null && t.Namespace != "UnityEngine"; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(o);
						if (v is Object && map.ContainsKey(v)) f.SetValue(o, map[v]);
						else if (v is Object[])
						{
							Array a = (Array)((Array)v).Clone();
							for (int i = 0; i < a.Length; i++) if (a.GetValue(i) != null && map.ContainsKey(a.GetValue(i))) a.SetValue(map[a.GetValue(i)], i);
							f.SetValue(o, a);
						}
					}
			}
			return root;
		}
		static GameObject copy_tree(GameObject src, Dictionary<object, object> map, string suffix)
		{
			GameObject go = new GameObject(src.name + suffix);
			go.tag = src.tag;
			go.active = src.active;
			go.away = src.away;
			go.networked = src.networked;
			map[src] = go;
			Transform t = go.transform;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			map[src.transform] = t;
			foreach (Component c in src.components.Skip(1))
			{
				Component n = (Component)clone_method.Invoke(c, null);
				n.copied();
				go.add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children) copy_tree(child.gameObject, map, "").transform.attach(t);
			return go;
		}

		internal static void destroy_at(Object o, float at) { doomed.Add(new KeyValuePair<Object, float>(o, at)); }
		static void destroy_now(Object o)
		{
			if (o is GameObject)
			{
				GameObject go = (GameObject)o;
				foreach (GameObject d in tree(go).ToList())
				{
					d.destroyed = true;
					foreach (Component c in d.components) c.destroyed = true;
					objects.Remove(d);
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			}
			else if (o is Component) { o.destroyed = true; ((Component)o).gameObject.components.Remove((Component)o); }
			else o.destroyed = true;
		}

		public static Coroutine start_routine(MonoBehaviour owner, IEnumerator e)
		{
			Coroutine r = new Coroutine { owner = owner, e = e };
			if (!alive(owner.gameObject)) { r.done = true; print("Coroutine couldn't be started because the game object '" + owner.gameObject.name + "' is inactive!"); return r; }
			routines.Add(r);
			advance(r);
			return r;
		}
		static void advance(Coroutine r)
		{
			int? was = world;
			world = r.owner.gameObject.away;
			try { if (!r.e.MoveNext()) { r.done = true; return; } }
			catch (Exception e) { error(e); r.done = true; return; }
			finally { world = was; }
			r.wait = r.e.Current;
			r.frame = frame_count;
			if (r.wait is WaitForSeconds) r.wake = Time.time + ((WaitForSeconds)r.wait).seconds;
		}
		static bool ready(Coroutine r)
		{
			object w = r.wait;
			if (w is WaitForSeconds) return Time.time >= r.wake - 1e-4f;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).done;
			return frame_count > r.frame;
		}

		// Game time runs no faster than real time while a request is pending.
		static void wait_requests()
		{
			requests.RemoveAll(w => w.isDone);
			if (requests.Count > 0) Task.WaitAny(requests.Select(w => (Task)w.task).ToArray(), (int)(step * 1000));
		}

		/// <summary>
		/// Each frame here runs FixedUpdate once and OnGUI once, and adds the same fixed step to
		/// Time.time and deltaTime. Unity instead runs FixedUpdate zero or more times per frame on
		/// its own fixed timestep, calls OnGUI once per GUI event, and sets deltaTime from the real
		/// frame time.
		/// </summary>
		public static void frame()
		{
			wait_requests();
			Time.deltaTime = step;
			Time.time += step;
			frame_count++;
			foreach (MonoBehaviour mb in scripts()) if (mb.awake && !mb.started && mb.enabled && alive(mb.gameObject)) { mb.started = true; send(mb, "Start"); }
			broadcast("FixedUpdate");
			Physics.step(step);
			broadcast("Update");
			foreach (Invoked i in invokes.ToList())
			{
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (Time.time < i.at - 1e-4f) continue;
				if (i.every < 0) invokes.Remove(i); else i.at += Math.Max(i.every, step);
				if (alive(i.owner.gameObject)) send(i.owner, i.method);
			}
			foreach (Coroutine r in routines.ToList())
			{
				if (r.done || r.owner.destroyed || !alive(r.owner.gameObject)) { routines.Remove(r); continue; }
				if (ready(r)) advance(r);
			}
			broadcast("LateUpdate");
			broadcast("OnGUI");
			foreach (var d in doomed.ToList()) if (Time.time >= d.Value - 1e-4f) { doomed.Remove(d); destroy_now(d.Key); }
			Input.end_frame();
			if (next_level != null) load(next_level);
		}

		public static void load(string level)
		{
			next_level = null;
			foreach (GameObject o in objects) { o.destroyed = true; foreach (Component c in o.components) c.destroyed = true; }
			objects.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear(); requests.Clear();
			Application.loadedLevelName = level;
			print("scene: " + level);
			building = true;
			try { build_scene(level); }
			finally { building = false; }
			foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToList()) wake(o);
		}
	}

	public class YieldInstruction {}
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator e;
		internal bool done;
		internal object wait;
		internal float wake;
		internal int frame;
	}
	public class AsyncOperation : YieldInstruction { public bool isDone { get { return true; } } }

	public static class Time
	{
		public static float time, deltaTime = 0.02f;
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		/// <summary>
		/// The platform is fixed to Android wherever this runs, unlike Unity, which reports the
		/// platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string loadedLevelName = "";
		public static List<string> opened = new List<string>();
		public static void LoadLevel(string name) { Engine.next_level = name; }
		/// <summary>
		/// OpenURL only records and prints the address, unlike Unity, which hands it to the system
		/// to open.
		/// </summary>
		public static void OpenURL(string url) { opened.Add(url); Engine.print("open url: " + url); }
	}

	// Kept in memory, and in a file between starts when the host names one (load).
	public static class PlayerPrefs
	{
		public static Dictionary<string, object> values = new Dictionary<string, object>();
		public static string file;
		public static int GetInt(string key) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static float GetFloat(string key) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : 0; }
		public static string GetString(string key) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : ""; }
		public static void SetInt(string key, int value) { set(key, value); }
		public static void SetFloat(string key, float value) { set(key, value); }
		public static void SetString(string key, string value) { set(key, value); }
		/// <summary>
		/// When a file is named, every Set rewrites the whole file at once. Unity instead keeps
		/// changes in memory until PlayerPrefs.Save or quitting writes them to disk.
		/// </summary>
		static void set(string key, object value)
		{
			values[key] = value;
			if (file != null) File.WriteAllLines(file, values.Select(v => (v.Value is int ? "i" : v.Value is float ? "f" : "s") + "\t" + v.Key + "\t" + v.Value));
		}
		public static void load(string path)
		{
			file = path;
			values.Clear();
			if (!File.Exists(path)) return;
			foreach (string[] v in File.ReadAllLines(path).Select(l => l.Split('\t')))
				values[v[1]] = v[0] == "i" ? int.Parse(v[2]) : v[0] == "f" ? float.Parse(v[2]) : (object)v[2];
		}
	}

	public static class Random
	{
		public static System.Random source = new System.Random();
		public static int Range(int min, int max) { return max <= min ? min : min + source.Next(max - min); }
		/// <summary>
		/// The float range here never reaches max, because NextDouble stays below 1, unlike Unity,
		/// whose float Range includes both ends.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)source.NextDouble() * (max - min); }
		/// <summary>
		/// value likewise never gives 1 here, where Unity's value can give both 0 and 1.
		/// </summary>
		public static float value { get { return (float)source.NextDouble(); } }
	}

	public static class Resources
	{
		/// <summary>
		/// Nothing is unloaded, and the returned operation is already done, unlike Unity, which
		/// unloads unused assets asynchronously and finishes later.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static class SystemInfo
	{
		public static int processorCount = Environment.ProcessorCount;
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is a fixed 1280 by 720 unless the host sets it, unlike Unity, which
		/// reports the real window or display.
		/// </summary>
		public static int width = 1280, height = 720, sleepTimeout;
		public static bool showCursor = true, lockCursor;
	}

	public static class QualitySettings { public static float shadowDistance = 150; }
	public static class RenderSettings { public static bool fog; }

	public static class Debug
	{
		public static void Log(object message) { Engine.print(message == null ? "Null" : message.ToString()); }
	}
}
