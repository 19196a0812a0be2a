// Stand-in for the Unity engine (UnityEngine): the device's input, its on-screen keyboard and the
// immediate-mode GUI text field. The host (or a test) sets the device's state for each frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Vector3 mousePosition, acceleration;
		public static bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		public static HashSet<string> keys = new HashSet<string>(), keys_down = new HashSet<string>(), keys_up = new HashSet<string>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static List<Touch> touch_list = new List<Touch>();

		public static bool GetMouseButton(int b) { return held[b]; }
		public static bool GetMouseButtonDown(int b) { return down[b]; }
		public static bool GetMouseButtonUp(int b) { return up[b]; }
		public static bool GetKey(string name) { return keys.Contains(name); }
		public static bool GetKeyDown(string name) { return keys_down.Contains(name); }
		public static bool GetKeyUp(string name) { return keys_up.Contains(name); }
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
		public static Touch[] touches { get { return touch_list.ToArray(); } }
		public static int touchCount { get { return touch_list.Count; } }

		// What lasts one frame ends with it: presses and releases, mouse motion, ended touches.
		internal static void end_frame()
		{
			for (int i = 0; i < 3; i++) { down[i] = false; up[i] = false; }
			keys_down.Clear(); keys_up.Clear();
			axes.Remove("Mouse X"); axes.Remove("Mouse Y");
			touch_list = touch_list.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
				.Select(t => { t.phase = TouchPhase.Stationary; return t; }).ToList();
		}
	}

	public enum TouchScreenKeyboardType { Default }

	public class TouchScreenKeyboard
	{
		public static TouchScreenKeyboard current;
		public string text;
		public bool done;
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type) { return current = new TouchScreenKeyboard { text = text }; }
	}

	public static class GUI
	{
		public static string typed = "";
		static string next_name, focus;
		static bool select_all;
		public static void SetNextControlName(string name) { next_name = name; }
		public static void FocusControl(string name) { if (focus != name) { focus = name; select_all = true; } }
		// A field that gains focus has its text selected, so what is typed first replaces it; a
		// click outside the field (these fields are off-screen) takes the focus away.
		public static string TextField(Rect position, string text, int maxLength)
		{
			if (Input.down[0]) focus = null;
			string name = next_name;
			next_name = null;
			if (name != null && name == focus && typed.Length > 0)
			{
				text = select_all ? typed : text + typed;
				typed = "";
				select_all = false;
			}
			return text.Length > maxLength ? text.Substring(0, maxLength) : text;
		}
	}
}
