// Stand-in for Unity's physics, kept plain: bodies fall and move, are pushed out of static colliders, and report contacts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Force || mode == ForceMode.Impulse) force = force / mass;
			// Force and Acceleration are scaled by Time.deltaTime and added to velocity at once,
			// whereas Unity gathers forces and applies them at the next fixed physics step.
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) force = force * Time.deltaTime;
			velocity += force;
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			// The position is ignored, so no torque results, unlike Unity, which also spins the
			// body when the point is off its centre of mass.
			AddForce(force, mode);
		}
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public abstract Bounds bounds { get; }

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.position, new Vector3(2 * r, 2 * r, 2 * r));
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return EngineHost.BoxBounds(transform, size); } }
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		const float skin = 0.02f;
		const float stepHeight = 0.05f;
		static Dictionary<long, Collider[]> contacts = new Dictionary<long, Collider[]>();

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			RaycastHit[] hits = RaycastAll(ray, distance);
			hit = new RaycastHit();
			foreach (RaycastHit h in hits)
				if (hit.collider == null || h.distance < hit.distance) hit = h;
			return hit.collider != null;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Live())
			{
				float d;
				// Colliders are tested by their axis-aligned bounds, so a sphere is hit as a box
				// and a ray starting inside a collider hits it at distance 0; Unity tests the true
				// shape and skips colliders that hold the ray's origin.
				if (RayHitsBox(ray, c.bounds, out d) && d <= distance) hits.Add(new RaycastHit { collider = c, distance = d });
			}
			return hits.ToArray();
		}

		static bool RayHitsBox(Ray ray, Bounds b, out float near)
		{
			near = 0;
			float far = float.MaxValue;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-6f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far;
		}

		static List<Collider> Live()
		{
			return EngineHost.colliders.FindAll(c => c && c.enabled && !c.gameObject.isAsset && c.gameObject.activeInHierarchy);
		}

		internal static void Reset() { contacts.Clear(); }

		internal static void Step(float dt)
		{
			List<Collider> live = Live();
			Dictionary<Collider, Rigidbody> owner = new Dictionary<Collider, Rigidbody>();
			foreach (Collider c in live) owner[c] = c.attachedRigidbody;

			foreach (Rigidbody body in EngineHost.bodies.ToArray())
			{
				if (!body || body.gameObject.isAsset || !body.gameObject.activeInHierarchy) continue;
				List<Collider> own = live.FindAll(c => !c.isTrigger && owner[c] == body);
				Bounds[] before = own.ConvertAll(c => c.bounds).ToArray();
				body.velocity += gravity * dt;
				Transform t = body.transform;
				t.position += body.velocity * dt;
				if (body.angularVelocity.magnitude > 0) t.rotation = Quaternion.Euler(body.angularVelocity * (Mathf.Rad2Deg * dt)) * t.rotation;

				for (int i = 0; i < own.Count; i++)
					foreach (Collider other in live)
						if (!other.isTrigger && owner[other] == null) PushOut(body, own[i], before[i], other);
			}

			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			Dictionary<Collider, Bounds> bounds = new Dictionary<Collider, Bounds>();
			foreach (Collider c in live) bounds[c] = c.bounds;
			foreach (Collider a in live)
			{
				if (owner[a] == null) continue;
				Bounds grown = new Bounds(bounds[a].center, bounds[a].size + Vector3.one * (2 * skin));
				foreach (Collider b in live)
				{
					if (owner[b] == owner[a] || (owner[b] != null && b.GetInstanceID() < a.GetInstanceID())) continue;
					if (!grown.Intersects(bounds[b])) continue;
					long key = ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
					now[key] = new Collider[] { a, b };
					if (!contacts.ContainsKey(key)) Notify(a, b, "Enter");
				}
			}
			foreach (KeyValuePair<long, Collider[]> old in contacts)
			{
				Collider a = old.Value[0], b = old.Value[1];
				if (!now.ContainsKey(old.Key) && owner.ContainsKey(a) && owner.ContainsKey(b)) Notify(a, b, "Exit");
			}
			contacts = now;
		}

		// Along the axis of least overlap, unless the collider stood clear of the other along one axis
		// before this frame's move (a step lower than stepHeight counts as clear): then along that one.
		static void PushOut(Rigidbody body, Collider own, Bounds before, Collider other)
		{
			Bounds a = own.bounds, b = other.bounds;
			if (!a.Intersects(b)) return;
			float overlapX = Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x);
			float overlapY = Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y);
			bool clearY = before.min.y >= b.max.y - stepHeight || before.max.y <= b.min.y;
			bool clearX = before.min.x >= b.max.x || before.max.x <= b.min.x;
			Vector3 v = body.velocity;
			if (!clearY && (clearX || overlapX < overlapY))
			{
				float dir = a.center.x < b.center.x ? -1 : 1;
				body.transform.position += new Vector3(dir * overlapX, 0, 0);
				if (v.x * dir < 0) v.x = 0;
			}
			else
			{
				float dir = a.center.y < b.center.y ? -1 : 1;
				body.transform.position += new Vector3(0, dir * overlapY, 0);
				if (v.y * dir < 0) v.y = 0;
			}
			body.velocity = v;
		}

		static void Notify(Collider a, Collider b, string phase)
		{
			if (a.isTrigger || b.isTrigger)
			{
				a.gameObject.SendMessage("OnTrigger" + phase, b);
				b.gameObject.SendMessage("OnTrigger" + phase, a);
			}
			else
			{
				a.gameObject.SendMessage("OnCollision" + phase, new Collision { gameObject = b.gameObject });
				b.gameObject.SendMessage("OnCollision" + phase, new Collision { gameObject = a.gameObject });
			}
		}
	}
}
