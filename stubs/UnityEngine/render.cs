// Stand-in for the Unity engine (UnityEngine): cameras, GUI textures, renderers, materials, text,
// particles, sound and lights. Nothing is drawn or played: they keep the state the scripts set.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public static Camera main
		{
			get { return Engine.objects.Where(o => !o.destroyed && o.activeInHierarchy && o.tag == "MainCamera").Select(o => o.camera).FirstOrDefault(c => c != null && c.enabled); }
		}
		float tan { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
		float aspect { get { return (float)Screen.width / Screen.height; } }
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 d = new Vector3((p.x / Screen.width * 2 - 1) * tan * aspect, (p.y / Screen.height * 2 - 1) * tan, 1);
			return new Ray(transform.position, transform.rotation * d);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((l.x / (l.z * tan * aspect) + 1) / 2, (l.y / (l.z * tan) + 1) / 2, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 l = new Vector3((v.x * 2 - 1) * v.z * tan * aspect, (v.y * 2 - 1) * v.z * tan, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 1);
		/// <summary>
		/// The hit box is pixelInset alone, in screen pixels; Unity's GUITexture also places and
		/// scales it by its transform's viewport position and scale.
		/// </summary>
		public bool HitTest(Vector3 screen) { return enabled && pixelInset.Contains(screen); }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { offsets["_MainTex"] = value; } }
		public Vector2 GetTextureOffset(string name) { Vector2 v; return offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
		public Vector2 GetTextureScale(string name) { Vector2 v; return scales.TryGetValue(name, out v) ? v : new Vector2(1, 1); }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
		internal Material copy()
		{
			Material m = (Material)MemberwiseClone();
			m.offsets = new Dictionary<string, Vector2>(offsets);
			m.scales = new Dictionary<string, Vector2>(scales);
			return m;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material material_;
		public Material material { get { return material_ ?? (material_ = new Material()); } set { material_ = value; } }
		internal override void copied() { if (material_ != null) material_ = material_.copy(); }
		// A text's box: its longest line by its lines, scaled.
		public Bounds bounds
		{
			get
			{
				TextMesh t = gameObject.GetComponent<TextMesh>();
				// Without a TextMesh the box is the transform's scale around its position, not a
				// mesh's world bounds as in Unity.
				if (t == null) return new Bounds(transform.position, transform.lossyScale);
				string[] lines = (t.text ?? "").Split('\n');
				Vector3 s = transform.lossyScale;
				float w = t.text == "" ? 0 : lines.Max(l => l.Length) * 0.62f * t.characterSize * Math.Abs(s.x);
				float h = t.text == "" ? 0 : lines.Length * t.characterSize * Math.Abs(s.y);
				return new Bounds(transform.position, new Vector3(w, h, 0));
			}
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
		public float characterSize = 1;
	}

	public class TrailRenderer : Renderer
	{
		public float startWidth, endWidth, time;
	}

	public class ParticleEmitter : Component
	{
		public float maxEmission;
		public bool emit;
		public int emitted;
		public void Emit() { emitted++; }
	}

	public class AudioClip : Object {}

	public class AudioSource : Behaviour
	{
		public float volume = 1, pitch = 1, time;
		public AudioClip clip;
		public int plays;
		public static int clips_played;
		public void Play() { plays++; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { clips_played++; }
	}

	public enum LightShadows { None, Hard, Soft }

	public class Light : Behaviour
	{
		public LightShadows shadows;
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class RPCAttribute : Attribute {}
}
