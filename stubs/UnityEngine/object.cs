// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name = "";
		internal bool destroyed;

		static bool gone(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !gone(o); }
		public static bool operator ==(Object a, Object b) { return gone(a) || gone(b) ? gone(a) && gone(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Engine.copy(original is Component ? ((Component)original).gameObject : (GameObject)original, out Dictionary<object, object> map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.wake(copy);
			return (Object)map[original];
		}
		public static Object Instantiate(Object original)
		{
			Transform t = original is Component ? ((Component)original).transform : ((GameObject)original).transform;
			return Instantiate(original, t.position, t.rotation);
		}
		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if (!gone(obj)) Engine.destroy_at(obj, Time.time + t); }
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		// away: the player whose game holds this copy (uLink), null for this game; networked: made
		// through uLink, so only its own game sees it, where the scene's objects are in every game.
		internal bool active = true, asset, networked;
		internal int? away;
		internal List<Component> components = new List<Component>();

		public GameObject() : this("New Game Object") {}
		public GameObject(string name)
		{
			this.name = name;
			add(new Transform());
			Engine.objects.Add(this);
		}
		internal Component add(Component c) { c.gameObject = this; components.Add(c); return c; }

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (active == value) return;
			List<GameObject> before = Engine.tree(this).Where(o => o.activeInHierarchy).ToList();
			active = value;
			// Deactivating sends nothing here, unlike Unity, which calls OnDisable on the enabled
			// scripts of every object that leaves the active hierarchy. Only activation wakes
			// scripts or sends OnEnable in this stub.
			if (value) Engine.wake(this, before);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = (T)add(new T());
			Engine.init_fields(c);
			if (!Engine.building && activeInHierarchy) Engine.wake_script(c as MonoBehaviour);
			return c;
		}
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type).FirstOrDefault(); }
		public Component[] GetComponentsInChildren(Type type)
		{
			return Engine.tree(this).Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		}

		internal List<MonoBehaviour> scripts() { return components.OfType<MonoBehaviour>().Where(c => !c.destroyed).ToList(); }
		public Transform transform { get { return (Transform)components[0]; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		static IEnumerable<GameObject> live { get { return Engine.objects.Where(o => !o.destroyed && Engine.seen(o) && o.activeInHierarchy); } }
		/// <summary>
		/// Only a whole name matches here, unlike Unity, whose Find treats a name containing '/' as
		/// a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) { return live.FirstOrDefault(o => o.name == name); }
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws. Any
		/// string works as a tag here.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return live.FirstOrDefault(o => o.tag == tag); }
		/// <summary>
		/// An undefined tag gives an empty array here, where Unity throws as it does for
		/// FindWithTag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return live.Where(o => o.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Camera camera { get { return gameObject.camera; } }
		public Light light { get { return gameObject.light; } }
		public GUITexture guiTexture { get { return gameObject.guiTexture; } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
		public Component[] GetComponentsInChildren(Type type) { return gameObject.GetComponentsInChildren(type); }
		internal virtual void copied() {}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// enabled is a plain field here, so setting it sends neither OnEnable nor OnDisable. In
		/// Unity the enabled property sends them when a script on an active object changes state.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;
		internal override void copied() { awake = started = false; }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.start_routine(this, routine); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return Engine.start_routine(this, routine); }
		public void Invoke(string method, float time) { Engine.invokes.Add(new Engine.Invoked { owner = this, method = method, at = Time.time + time, every = -1 }); }
		public void InvokeRepeating(string method, float time, float rate) { Engine.invokes.Add(new Engine.Invoked { owner = this, method = method, at = Time.time + time, every = rate }); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parent_;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parent_; }
			set
			{
				Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
				if (parent_ != null) parent_.children.Remove(this);
				parent_ = value;
				if (value != null) value.children.Add(this);
				position = p; rotation = r;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}
		internal override void copied() { children = new List<Transform>(); parent_ = null; }
		internal void attach(Transform p) { parent_ = p; p.children.Add(this); }
		public Transform root { get { return parent_ == null ? this : parent_.root; } }
		// The children that the game whose script runs sees.
		public int childCount { get { return children.Count(c => Engine.seen(c.gameObject)); } }
		public IEnumerator GetEnumerator() { return children.Where(c => Engine.seen(c.gameObject)).ToList().GetEnumerator(); }

		public Vector3 position
		{
			get { return parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
			set { localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parent_ == null ? localRotation : parent_.rotation * localRotation; }
			set { localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
		}
		public Vector3 lossyScale { get { return parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parent_ == null ? q : parent_.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = Quaternion.Inverse(localRotation) * ((parent_ == null ? p : parent_.InverseTransformPoint(p)) - localPosition);
			return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Vector3 point) { rotation = Quaternion.LookRotation(point - position, Vector3.up); }
	}
}
