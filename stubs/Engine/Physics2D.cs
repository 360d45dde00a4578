// Stand-in for the Unity engine: 2D physics, plain (colliders are boxes; gravity; solid static and kinematic colliders with friction; hinge joints hold their anchors).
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
			// Divides by mass, whereas Unity divides torque by the body's rotational inertia, so
			// the same torque turns a body at another rate than in Unity.
			float m = mass > 0f ? mass : 1f;
			angularVelocity += torque / m * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
		}
		public void MovePosition(Vector2 p) { m_hasMove = true; m_movePos = p; }
		public void MoveRotation(float angle) { m_hasTurn = true; m_turn = angle; }

		/// Moved by the physics: gravity, forces and contacts (a kinematic body only moves by its velocity).
		internal bool dynamic { get { return simulated && !isKinematic; } }

		internal void Step(float dt)
		{
			if (m_hasMove) { position = m_movePos; m_hasMove = false; }
			else
			{
				if (!isKinematic) velocity += Physics2D.gravity * (gravityScale * dt);
				if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0f;
				if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0f;
				Physics2D.Shift(this, velocity * dt);
				if (!isKinematic && drag > 0f) velocity *= 1f / (1f + drag * dt);
			}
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
		/// <summary>
		/// Never filled in this stub, so it stays an empty array, while Unity lists the contact
		/// points between the two colliders here.
		/// </summary>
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
	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor;
		public Vector2 connectedAnchor;
		public bool autoConfigureConnectedAnchor = true;
		[NonSerialized] Rigidbody2D m_configuredFor;

		/// Brings its body and the connected one together, so that its anchor lies on the connected anchor (which,
		/// auto-configured, is where the anchor was when the body was connected), and gives them one velocity.
		/// Only dynamic bodies are moved: a kinematic one leads.
		internal void Hold(Rigidbody2D body)
		{
			Rigidbody2D other = connectedBody;
			if (!isActiveAndEnabled || !other || !other.gameObject.activeInHierarchy) return;
			if (autoConfigureConnectedAnchor && !ReferenceEquals(m_configuredFor, other))
				connectedAnchor = other.transform.InverseTransformPoint(transform.TransformPoint(anchor));
			m_configuredFor = other;
			Vector2 gap = other.transform.TransformPoint(connectedAnchor) - transform.TransformPoint(anchor);
			if (body.dynamic && other.dynamic)
			{
				body.velocity = other.velocity = (body.velocity + other.velocity) * 0.5f;
				Physics2D.Shift(body, gap * 0.5f);
				Physics2D.Shift(other, gap * -0.5f);
			}
			else if (body.dynamic) { body.velocity = other.velocity; Physics2D.Shift(body, gap); }
			else if (other.dynamic) { other.velocity = body.velocity; Physics2D.Shift(other, -gap); }
		}
		internal override void EngineDisable() { m_configuredFor = null; }
	}
	public struct JointAngleLimits2D { public float min { get; set; } public float max { get; set; } }
	public class HingeJoint2D : AnchoredJoint2D
	{
		/// <summary>
		/// Stored but never read, since Hold only joins the anchors and so the angle is not
		/// limited, unlike Unity, which keeps the hinge within these limits when useLimits is set.
		/// </summary>
		public JointAngleLimits2D limits;
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		public static bool queriesHitTriggers = true;

		/// Boxes this near each other are in contact (the engine's default contact offset); a body stopped at a wall touches it.
		const float ContactOffset = 0.01f;
		/// What rounding leaves between a stopped box and the solid it stopped at.
		const float Slop = 1e-4f;
		const int JointPasses = 4;
		/// The engine's default material: a body stopped at a solid loses this much of the speed it lost into it from its
		/// speed along the contact, down to zero.
		const float Friction = 0.4f;

		struct Pair { public Collider2D a, b; public bool trigger; }
		struct Box { public Vector2 min, max; public Box(Bounds b) { min = b.min; max = b.max; } }
		static Dictionary<(Collider2D, Collider2D), Pair> s_contacts = new Dictionary<(Collider2D, Collider2D), Pair>();
		/// This step's solid boxes (non-trigger colliders of static objects and kinematic bodies) and each dynamic body's
		/// non-trigger colliders.
		static List<Box> s_solids = new List<Box>();
		static Dictionary<Rigidbody2D, List<Collider2D>> s_own = new Dictionary<Rigidbody2D, List<Collider2D>>();
		/// Each body's velocity before this step: a collision's relative velocity is the one the bodies met with.
		static Dictionary<Rigidbody2D, Vector2> s_before = new Dictionary<Rigidbody2D, Vector2>();

		internal static void Reset() { s_contacts.Clear(); s_solids.Clear(); s_own.Clear(); s_before.Clear(); }

		static bool Live(Collider2D c) { return !c.m_destroyed && c.m_enabled && c.m_go.activeInHierarchy; }
		static bool Dynamic(Rigidbody2D rb) { return rb != null && rb.dynamic; }

		internal static void Step(float dt)
		{
			List<Rigidbody2D> moving = new List<Rigidbody2D>();
			foreach (Rigidbody2D rb in Engine.s_bodies.ToArray())
				if (!rb.m_destroyed && rb.simulated && rb.m_go.activeInHierarchy) moving.Add(rb);
			s_before.Clear();
			foreach (Rigidbody2D rb in moving) s_before[rb] = rb.velocity;
			// Kinematic bodies move first, so the dynamic ones meet them where they are.
			foreach (Rigidbody2D rb in moving) if (!rb.dynamic) rb.Step(dt);

			List<Collider2D> cols = new List<Collider2D>();
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			foreach (Collider2D c in Engine.s_colliders)
				if (Live(c)) { cols.Add(c); bodies.Add(c.attachedRigidbody); }
			s_solids.Clear(); s_own.Clear();
			for (int i = 0; i < cols.Count; i++)
			{
				if (cols[i].isTrigger) continue;
				if (!Dynamic(bodies[i])) { s_solids.Add(new Box(cols[i].bounds)); continue; }
				if (!s_own.TryGetValue(bodies[i], out List<Collider2D> own)) s_own[bodies[i]] = own = new List<Collider2D>();
				own.Add(cols[i]);
			}
			foreach (Rigidbody2D rb in moving) if (rb.dynamic) { PushOut(rb); rb.Step(dt); }
			List<(AnchoredJoint2D, Rigidbody2D)> joints = new List<(AnchoredJoint2D, Rigidbody2D)>();
			foreach (Rigidbody2D rb in moving)
				foreach (AnchoredJoint2D joint in rb.GetComponents<AnchoredJoint2D>()) joints.Add((joint, rb));
			for (int pass = 0; pass < JointPasses; pass++)
				foreach (var (joint, rb) in joints) joint.Hold(rb);

			List<Bounds> boxes = new List<Bounds>();
			foreach (Collider2D c in cols) boxes.Add(c.bounds);
			Dictionary<(Collider2D, Collider2D), Pair> now = new Dictionary<(Collider2D, Collider2D), Pair>();
			// Layers are not checked when pairing colliders, so any two boxes close enough touch,
			// whereas Unity skips pairs whose layers are set to ignore each other in its layer
			// collision matrix.
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					// The engine's rule: a pair meets only when one of them is on a dynamic body.
					if (!Dynamic(bodies[i]) && !Dynamic(bodies[j])) continue;
					if (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
					Bounds a = boxes[i], b = boxes[j];
					if (a.min.x - b.max.x > ContactOffset || b.min.x - a.max.x > ContactOffset || a.min.y - b.max.y > ContactOffset || b.min.y - a.max.y > ContactOffset) continue;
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

		/// Moves a body by d. A dynamic one moves an axis at a time, and each of its colliders stops at the first solid
		/// box in its way: the body stops at the contact, loses the speed that points into the box and, by friction, some
		/// of its speed along it.
		internal static void Shift(Rigidbody2D rb, Vector2 d)
		{
			if (d == Vector2.zero) return;
			if (!rb.dynamic || !s_own.TryGetValue(rb, out List<Collider2D> own)) { rb.position += d; return; }
			List<Box> boxes = own.ConvertAll(c => new Box(c.bounds));
			Vector2 moved = Vector2.zero, v = rb.velocity;
			for (int axis = 0; axis < 2; axis++)
			{
				int across = 1 - axis;
				float move = d[axis];
				if (move == 0f) continue;
				foreach (Box box in boxes)
				{
					Vector2 min = box.min + moved, max = box.max + moved;
					foreach (Box s in s_solids)
					{
						if (min[across] >= s.max[across] - Slop || s.min[across] >= max[across] - Slop) continue;
						if (move > 0f && max[axis] <= s.min[axis] + Slop) move = Math.Min(move, s.min[axis] - max[axis]);
						if (move < 0f && min[axis] >= s.max[axis] - Slop) move = Math.Max(move, s.max[axis] - min[axis]);
					}
				}
				if (move != d[axis] && v[axis] * d[axis] > 0f)
				{
					v[across] = Math.Sign(v[across]) * Math.Max(0f, Math.Abs(v[across]) - Friction * Math.Abs(v[axis]));
					v[axis] = 0f;
				}
				moved[axis] = move;
			}
			rb.velocity = v;
			rb.position += moved;
		}
		/// A dynamic body found inside a solid box (turned or put there) is pushed out of it the shortest way.
		static void PushOut(Rigidbody2D rb)
		{
			if (!s_own.TryGetValue(rb, out List<Collider2D> own)) return;
			foreach (Collider2D c in own)
				foreach (Box s in s_solids)
				{
					Box b = new Box(c.bounds);
					float right = s.max.x - b.min.x, left = b.max.x - s.min.x, up = s.max.y - b.min.y, down = b.max.y - s.min.y;
					float least = Math.Min(Math.Min(right, left), Math.Min(up, down));
					if (least <= Slop) continue;
					Vector2 push = least == right ? new Vector2(right, 0f) : least == left ? new Vector2(-left, 0f) : least == up ? new Vector2(0f, up) : new Vector2(0f, -down);
					rb.position += push;
					Vector2 v = rb.velocity;
					if (v.x * push.x < 0f) v.x = 0f;
					if (v.y * push.y < 0f) v.y = 0f;
					rb.velocity = v;
				}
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
			Vector2 vs = Before(rs), vo = Before(ro);
			return new Collision2D { collider = other, otherCollider = self, rigidbody = ro, otherRigidbody = rs, relativeVelocity = vo - vs };
		}
		static Vector2 Before(Rigidbody2D rb)
		{
			if (rb == null) return Vector2.zero;
			return s_before.TryGetValue(rb, out Vector2 v) ? v : rb.velocity;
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
				// The ray meets the collider's axis-aligned bounds rather than its shape, so a
				// turned or polygon collider is hit where its box lies, while Unity tests the real
				// shape.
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
