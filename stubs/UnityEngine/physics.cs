// Stand-in for the Unity engine (UnityEngine): plain physics. Colliders are boxes around their
// objects, bodies fall, are pushed and dragged in the fixed step and rest on the active terrain.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Vector3 size = Vector3.one;
		internal HashSet<Collider> touching = new HashSet<Collider>();
		internal Vector3 last;
		internal override void copied() { touching = new HashSet<Collider>(); }
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.gameObject.rigidbody; if (r) return r; } return null; }
		}
		public Bounds bounds
		{
			// The box is centred on the transform and ignores rotation, unlike Unity, whose bounds
			// enclose the rotated collider in world space.
			get { Vector3 s = Vector3.Scale(transform.lossyScale, size); return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))); }
		}
	}

	public class WheelCollider : Collider
	{
		public float motorTorque, brakeTorque, steerAngle, radius = 0.5f;
		/// <summary>
		/// True when the body rests on the active terrain; Unity's wheel instead tests its own
		/// suspension ray against any collider.
		/// </summary>
		public bool isGrounded { get { Rigidbody r = attachedRigidbody; return r && Physics.grounded(r); } }
	}

	public enum ForceMode { Force, Impulse }

	public class Rigidbody : Component
	{
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		public Vector3 velocity, angularVelocity, centerOfMass;
		internal Vector3 force;
		internal override void copied() { force = Vector3.zero; }
		public void AddForce(Vector3 f) { force += f; }
		public void AddExplosionForce(float power, Vector3 at, float radius, float upwards)
		{
			Vector3 d = transform.position - (at - Vector3.up * upwards);
			float dist = Vector3.Distance(transform.position, at);
			if (dist > radius) return;
			force += d.normalized * power * (1 - dist / radius);
		}
	}

	public class Terrain : Behaviour
	{
		public float treeDistance, treeBillboardDistance, detailObjectDensity, detailObjectDistance;
		public static Terrain activeTerrain { get { return Engine.objects.Where(o => !o.destroyed && o.activeInHierarchy).Select(o => o.GetComponent<Terrain>()).FirstOrDefault(t => t != null); } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		// The colliders that the game whose script runs sees (all of every game's for triggers).
		static List<Collider> colliders(bool every = false)
		{
			return Engine.objects.Where(o => !o.destroyed && (every || Engine.seen(o)) && o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>())
				.Where(c => c.enabled && !(c is WheelCollider)).ToList();
		}

		// Where a ray enters a box, or -1.
		static float enter(Bounds b, Vector3 o, Vector3 d)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] org = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z }, min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dir[i]) < 1e-8f) { if (org[i] < min[i] || org[i] > max[i]) return -1; continue; }
				float t1 = (min[i] - org[i]) / dir[i], t2 = (max[i] - org[i]) / dir[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			// An origin inside the box gives 0, so a ray here hits the collider it starts in,
			// which Unity's raycasts do not detect.
			return near > far || far < 0 ? -1 : Math.Max(near, 0);
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			foreach (Collider c in colliders())
			{
				float t = enter(c.bounds, ray.origin, ray.direction);
				if (t >= 0 && t <= distance && t < hit.distance) hit = new RaycastHit { collider = c, distance = t, point = ray.origin + ray.direction * t };
			}
			return hit.collider != null;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) { return Raycast(new Ray(origin, direction), out hit, distance); }

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return colliders().Where(c =>
			{
				Bounds b = c.bounds;
				Vector3 p = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
				return Vector3.Distance(p, position) <= radius;
			}).ToArray();
		}

		// The terrain's height where its collider spans; off its edge there is no ground.
		static float ground(Vector3 at, out bool any)
		{
			Terrain t = Terrain.activeTerrain;
			Bounds b = t && t.collider ? t.collider.bounds : new Bounds(at, Vector3.zero);
			any = t != null && at.x >= b.min.x && at.x <= b.max.x && at.z >= b.min.z && at.z <= b.max.z;
			// Ground is flat at the terrain object's height, unlike a Unity terrain, whose
			// collider follows its heightmap.
			return any ? t.transform.position.y : 0;
		}
		static float half(Rigidbody r) { Collider c = r.collider; return c ? c.bounds.size.y / 2 : 0; }
		internal static bool grounded(Rigidbody r)
		{
			bool any;
			float g = ground(r.transform.position, out any);
			return any && r.transform.position.y - half(r) <= g + 0.05f;
		}

		public static void step(float dt)
		{
			// Bodies pass through each other and through all colliders, and only the terrain stops
			// them, while Unity's bodies collide with non-trigger colliders.
			foreach (Rigidbody r in Engine.objects.Where(o => !o.destroyed && o.activeInHierarchy).Select(o => o.rigidbody).Where(r => r != null).ToList())
			{
				if (r.isKinematic) { r.force = Vector3.zero; continue; }
				Vector3 v = r.velocity + (r.force / r.mass + (r.useGravity ? gravity : Vector3.zero)) * dt;
				r.force = Vector3.zero;
				float turn = 0;
				foreach (WheelCollider w in r.GetComponentsInChildren(typeof(WheelCollider)).Cast<WheelCollider>().Where(w => w.enabled && w.isGrounded))
				{
					v += w.transform.forward * (w.motorTorque / w.radius / r.mass * dt);
					Vector3 flat = new Vector3(v.x, 0, v.z);
					float slow = Math.Min(flat.magnitude, w.brakeTorque / w.radius / r.mass * dt);
					v -= flat.normalized * slow;
					// A wheel behind the centre turns the body the other way.
					turn += w.steerAngle * Vector3.Dot(flat, r.transform.forward) * 0.1f * Math.Sign(Vector3.Dot(w.transform.position - r.transform.position, r.transform.forward));
				}
				v = v * Mathf.Clamp01(1 - r.drag * dt);
				r.velocity = v;
				r.angularVelocity = r.angularVelocity * Mathf.Clamp01(1 - r.angularDrag * dt);
				r.transform.position = r.transform.position + v * dt;
				Vector3 spin = r.angularVelocity * Mathf.Rad2Deg * dt + new Vector3(0, turn * dt, 0);
				if (spin != Vector3.zero) r.transform.rotation = Quaternion.AngleAxis(spin.magnitude, spin) * r.transform.rotation;
				bool any;
				float g = ground(r.transform.position, out any);
				if (any && r.transform.position.y - half(r) < g)
				{
					Vector3 p = r.transform.position; p.y = g + half(r); r.transform.position = p;
					if (r.velocity.y < 0) { Vector3 rv = r.velocity; rv.y = 0; r.velocity = rv; }
				}
			}
			triggers();
		}

		// A trigger whose box (swept from where it was) starts to overlap another collider of its game tells both.
		static void triggers()
		{
			List<Collider> all = colliders(true);
			foreach (Collider t in all.Where(c => c.isTrigger).ToList())
			{
				Bounds b = t.bounds;
				Vector3 lo = b.min, hi = b.max, p = t.transform.position;
				if (t.last != Vector3.zero)
				{
					Vector3 m = t.last - p;
					lo = new Vector3(Math.Min(lo.x, lo.x + m.x), Math.Min(lo.y, lo.y + m.y), Math.Min(lo.z, lo.z + m.z));
					hi = new Vector3(Math.Max(hi.x, hi.x + m.x), Math.Max(hi.y, hi.y + m.y), Math.Max(hi.z, hi.z + m.z));
				}
				t.last = p;
				HashSet<Collider> now = new HashSet<Collider>(all.Where(c => c != t && Engine.seen(c.gameObject, t.gameObject.away) && (t.attachedRigidbody || c.attachedRigidbody) && c.transform.root != t.transform.root
					&& c.bounds.min.x <= hi.x && c.bounds.max.x >= lo.x && c.bounds.min.y <= hi.y && c.bounds.max.y >= lo.y && c.bounds.min.z <= hi.z && c.bounds.max.z >= lo.z));
				foreach (Collider c in now.Where(c => !t.touching.Contains(c)).ToList())
				{
					// Only OnTriggerEnter is sent; this stub sends no OnTriggerStay or
					// OnTriggerExit, unlike Unity.
					foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.send(mb, "OnTriggerEnter", c);
					foreach (MonoBehaviour mb in c.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.send(mb, "OnTriggerEnter", t);
				}
				t.touching = now;
			}
		}
	}
}
