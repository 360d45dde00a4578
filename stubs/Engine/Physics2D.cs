// Stand-in for the Unity engine: 2D physics, plain (no gravity, no solver; bodies move by velocity; colliders are boxes).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force = 0, Impulse = 1 }
	[Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float drag;
		public float angularDrag = 0.05f;
		public float gravityScale = 1f;
		public float mass = 1f;
		public bool isKinematic;
		public bool simulated = true;
		public RigidbodyConstraints2D constraints;
		[NonSerialized] bool m_hasMove, m_hasTurn;
		[NonSerialized] Vector2 m_movePos;
		[NonSerialized] float m_turn;

		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
			set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
		}
		public Vector2 position
		{
			get { Vector3 p = transform.position; return new Vector2(p.x, p.y); }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}
		public float rotation
		{
			get { return transform.eulerAngles.z; }
			set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
		}

		public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			if (isKinematic) return;
			float m = mass > 0f ? mass : 1f;
			velocity += force / m * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
		}
		public void AddTorque(float torque) { AddTorque(torque, ForceMode2D.Force); }
		public void AddTorque(float torque, ForceMode2D mode)
		{
			if (isKinematic || freezeRotation) return;
			float m = mass > 0f ? mass : 1f;
			angularVelocity += torque / m * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
		}
		public void MovePosition(Vector2 p) { m_hasMove = true; m_movePos = p; }
		public void MoveRotation(float angle) { m_hasTurn = true; m_turn = angle; }

		internal void Step(float dt)
		{
			Vector2 p = position;
			if (m_hasMove) { p = m_movePos; m_hasMove = false; }
			else
			{
				if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0f;
				if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0f;
				p += velocity * dt;
				if (!isKinematic && drag > 0f) velocity *= 1f / (1f + drag * dt);
			}
			position = p;
			if (m_hasTurn) { rotation = m_turn; m_hasTurn = false; }
			else if (!freezeRotation && angularVelocity != 0f)
			{
				rotation = rotation + angularVelocity * dt;
				if (!isKinematic && angularDrag > 0f) angularVelocity *= 1f / (1f + angularDrag * dt);
			}
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		internal virtual Vector2 BoxSize { get { return Vector2.one; } }
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
		/// Empty when the collider is disabled or its object inactive, as in the engine.
		public Bounds bounds
		{
			get
			{
				if (!m_enabled || !m_go.activeInHierarchy) return new Bounds();
				Vector2 h = BoxSize * 0.5f;
				Transform t = transform;
				float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
				for (int i = 0; i < 4; i++)
				{
					Vector3 c = t.TransformPoint(new Vector3(offset.x + (i % 2 == 0 ? -h.x : h.x), offset.y + (i < 2 ? -h.y : h.y), 0f));
					minX = Math.Min(minX, c.x); maxX = Math.Max(maxX, c.x); minY = Math.Min(minY, c.y); maxY = Math.Max(maxY, c.y);
				}
				float z = t.position.z;
				return new Bounds(new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, z), new Vector3(maxX - minX, maxY - minY, 0f));
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Vector2 BoxSize { get { return size; } }
	}
	/// Treated as a box: 1x1 unless size (a stand-in field) or points are set.
	public class PolygonCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2[] points;
		internal override Vector2 BoxSize
		{
			get
			{
				if (points == null || points.Length == 0) return size;
				float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
				foreach (Vector2 p in points) { minX = Math.Min(minX, p.x); maxX = Math.Max(maxX, p.x); minY = Math.Min(minY, p.y); maxY = Math.Max(maxY, p.y); }
				return new Vector2(maxX - minX, maxY - minY);
			}
		}
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
		public Rigidbody2D rigidbody { get; internal set; }
		public Rigidbody2D otherRigidbody { get; internal set; }
		public Vector2 relativeVelocity { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public ContactPoint2D[] contacts { get; internal set; } = new ContactPoint2D[0];
	}
	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public float distance { get; internal set; }
		public float fraction { get; internal set; }
		public Vector2 normal { get; internal set; }
		public Vector2 point { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
	}
	public struct JointAngleLimits2D { public float min { get; set; } public float max { get; set; } }
	public class HingeJoint2D : Joint2D
	{
		public JointAngleLimits2D limits;
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		public static bool queriesHitTriggers = true;

		struct Pair { public Collider2D a, b; public bool trigger; }
		static Dictionary<(Collider2D, Collider2D), Pair> s_contacts = new Dictionary<(Collider2D, Collider2D), Pair>();

		internal static void Reset() { s_contacts.Clear(); }

		static bool Live(Collider2D c) { return !c.m_destroyed && c.m_enabled && c.m_go.activeInHierarchy; }

		internal static void Step(float dt)
		{
			foreach (Rigidbody2D rb in Engine.s_bodies.ToArray())
				if (!rb.m_destroyed && rb.simulated && rb.m_go.activeInHierarchy) rb.Step(dt);

			List<Collider2D> cols = new List<Collider2D>();
			List<Bounds> boxes = new List<Bounds>();
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			foreach (Collider2D c in Engine.s_colliders)
				if (Live(c)) { cols.Add(c); boxes.Add(c.bounds); bodies.Add(c.attachedRigidbody); }

			Dictionary<(Collider2D, Collider2D), Pair> now = new Dictionary<(Collider2D, Collider2D), Pair>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					if (bodies[i] == null && bodies[j] == null) continue;
					if (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
					Bounds a = boxes[i], b = boxes[j];
					if (a.min.x >= b.max.x || b.min.x >= a.max.x || a.min.y >= b.max.y || b.min.y >= a.max.y) continue;
					now[(cols[i], cols[j])] = new Pair { a = cols[i], b = cols[j], trigger = cols[i].isTrigger || cols[j].isTrigger };
				}

			List<Pair> ended = new List<Pair>();
			foreach (var kv in s_contacts) if (!now.ContainsKey(kv.Key) && !now.ContainsKey((kv.Key.Item2, kv.Key.Item1))) ended.Add(kv.Value);
			Dictionary<(Collider2D, Collider2D), Pair> old = s_contacts;
			s_contacts = now;
			foreach (Pair p in ended) Notify(p, "Exit");
			foreach (var kv in now)
				Notify(kv.Value, old.ContainsKey(kv.Key) ? "Stay" : "Enter");
		}

		static void Notify(Pair p, string phase)
		{
			if (p.trigger)
			{
				Deliver(p.a, "OnTrigger" + phase + "2D", p.b);
				Deliver(p.b, "OnTrigger" + phase + "2D", p.a);
			}
			else
			{
				Deliver(p.a, "OnCollision" + phase + "2D", MakeCollision(p.a, p.b));
				Deliver(p.b, "OnCollision" + phase + "2D", MakeCollision(p.b, p.a));
			}
		}
		static Collision2D MakeCollision(Collider2D self, Collider2D other)
		{
			Rigidbody2D rs = self.m_destroyed ? null : self.attachedRigidbody, ro = other.m_destroyed ? null : other.attachedRigidbody;
			Vector2 vs = rs != null ? rs.velocity : Vector2.zero, vo = ro != null ? ro.velocity : Vector2.zero;
			return new Collision2D { collider = other, otherCollider = self, rigidbody = ro, otherRigidbody = rs, relativeVelocity = vo - vs };
		}
		static void Deliver(Collider2D self, string message, object arg)
		{
			if (self.m_destroyed || !self.m_go.activeInHierarchy) return;
			GameObject go = self.m_go;
			DeliverTo(go, message, arg);
			Rigidbody2D rb = self.attachedRigidbody;
			if (rb != null && !ReferenceEquals(rb.m_go, go)) DeliverTo(rb.m_go, message, arg);
		}
		static void DeliverTo(GameObject go, string message, object arg)
		{
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour mb && !c.m_destroyed && c.m_awoken) Engine.SendMessage(mb, message, arg, false);
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{ return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
		{ return Raycast(origin, direction, distance, DefaultRaycastLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D[] all = RaycastAll(origin, direction, distance, layerMask);
			return all.Length > 0 ? all[0] : default(RaycastHit2D);
		}
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
		{ return RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
		{ return RaycastAll(origin, direction, distance, DefaultRaycastLayers); }
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			Vector2 d = direction.normalized;
			foreach (Collider2D c in Engine.s_colliders.ToArray())
			{
				if (!Live(c) || (layerMask & (1 << c.m_go.layer)) == 0) continue;
				if (c.isTrigger && !queriesHitTriggers) continue;
				Bounds b = c.bounds;
				if (!Slab(origin, d, b, out float t, out Vector2 n) || t > distance) continue;
				hits.Add(new RaycastHit2D { collider = c, distance = t, point = origin + d * t, normal = n, fraction = float.IsInfinity(distance) ? 0f : t / distance });
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}
		static bool Slab(Vector2 o, Vector2 d, Bounds b, out float t, out Vector2 normal)
		{
			t = 0f; normal = -d;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector2 nmin = Vector2.zero;
			for (int axis = 0; axis < 2; axis++)
			{
				float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y;
				float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
				if (Math.Abs(da) < 1e-9f) { if (oa < lo || oa > hi) return false; continue; }
				float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
				Vector2 n1 = axis == 0 ? new Vector2(-1f, 0f) : new Vector2(0f, -1f);
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; n1 = -n1; }
				if (t1 > tmin) { tmin = t1; nmin = n1; }
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			if (tmax < 0f) return false;
			if (tmin < 0f) { t = 0f; return true; } // the ray starts inside
			t = tmin; normal = nmin;
			return true;
		}

	}
}
