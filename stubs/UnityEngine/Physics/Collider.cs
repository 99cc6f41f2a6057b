// Stand-in for the Unity engine (UnityEngine.dll): Collider and its shapes (Box, Sphere, Capsule, Mesh as a box), CharacterController
// (stopped by solid colliders at its sides, standing on those below).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal static readonly List<Collider> s_All = new List<Collider>();
		[NonSerialized] internal int m_Serial;
		static int s_Serial;
		bool m_Enabled = true;
		public bool isTrigger;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		internal override void Internal_OnCreated() { base.Internal_OnCreated(); m_Serial = ++s_Serial; s_All.Add(this); }
		internal override void Internal_OnDestroyed() { base.Internal_OnDestroyed(); s_All.Remove(this); }
		internal bool Live { get { var g = gameObject; return m_Enabled && !m_Destroyed && g != null && !g.m_Destroyed && !g.m_IsAsset && g.activeInHierarchy; } }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r != null) return r; }
				return null;
			}
		}
		// world shape, cached: a segment w_A..w_B with radius w_R (sphere/capsule), or a box (w_Box) at w_A with half extents w_B and rotation w_Q.
		// The cache is rebuilt every physics step and whenever the collider's own transform or its root moved.
		[NonSerialized] int m_Stamp = -1;
		[NonSerialized] Vector3 k_Lp, k_Ls, k_Rp, k_Rs;
		[NonSerialized] Quaternion k_Lr, k_Rr;
		[NonSerialized] Transform k_Root;
		[NonSerialized] internal Vector3 w_A, w_B;
		[NonSerialized] internal Quaternion w_Q;
		[NonSerialized] internal float w_R, w_SphereR;
		[NonSerialized] internal bool w_Box;
		[NonSerialized] internal Bounds w_Bounds;
		internal virtual void Shape(out Vector3 a, out Vector3 b, out float r, out bool box) { a = b = transform.position; r = 0f; box = false; }
		internal void Refresh()
		{
			Transform t = transform, root = t;
			while (root.m_Parent != null) root = root.m_Parent;
			if (m_Stamp == Physics.s_Step && root == k_Root && t.m_LocalPosition.Equals(k_Lp) && t.m_LocalRotation.Equals(k_Lr) && t.m_LocalScale.Equals(k_Ls)
				&& root.m_LocalPosition.Equals(k_Rp) && root.m_LocalRotation.Equals(k_Rr) && root.m_LocalScale.Equals(k_Rs)) return;
			m_Stamp = Physics.s_Step; k_Root = root;
			k_Lp = t.m_LocalPosition; k_Lr = t.m_LocalRotation; k_Ls = t.m_LocalScale; k_Rp = root.m_LocalPosition; k_Rr = root.m_LocalRotation; k_Rs = root.m_LocalScale;
			Shape(out w_A, out w_B, out w_R, out w_Box);
			if (w_Box)
			{
				Quaternion q = w_Q = t.rotation; Vector3 h = w_B;
				Vector3 ax = q * new Vector3(h.x, 0f, 0f), ay = q * new Vector3(0f, h.y, 0f), az = q * new Vector3(0f, 0f, h.z);
				Vector3 e = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
				w_Bounds = new Bounds(w_A, e * 2f);
			}
			else
			{
				w_Bounds = new Bounds(w_A, Vector3.zero); w_Bounds.Encapsulate(w_B);
				w_Bounds.extents += new Vector3(w_R, w_R, w_R);
			}
			w_SphereR = w_Bounds.extents.magnitude;
		}
		internal static Vector3 AbsScale(Transform t) { Vector3 s = t.lossyScale; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
		public Bounds bounds { get { Refresh(); return w_Bounds; } }
		public Vector3 ClosestPoint(Vector3 p) { Refresh(); return Closest(p); }
		internal Vector3 Closest(Vector3 p)
		{
			if (w_Box)
			{
				Vector3 h = w_B, l = Quaternion.Inverse(w_Q) * (p - w_A);
				l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
				return w_A + w_Q * l;
			}
			Vector3 c = Physics.OnSegment(w_A, w_B, p), d = p - c;
			return d.sqrMagnitude <= w_R * w_R ? p : c + d.normalized * w_R;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override void Shape(out Vector3 a, out Vector3 b, out float r, out bool box) { a = transform.TransformPoint(center); b = Vector3.Scale(size * 0.5f, AbsScale(transform)); r = 0f; box = true; }
	}

	public class MeshCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override void Shape(out Vector3 a, out Vector3 b, out float r, out bool box) { a = transform.TransformPoint(center); b = Vector3.Scale(size * 0.5f, AbsScale(transform)); r = 0f; box = true; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override void Shape(out Vector3 a, out Vector3 b, out float r, out bool box)
		{
			Vector3 s = AbsScale(transform);
			a = b = transform.TransformPoint(center); r = radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z)); box = false;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		internal override void Shape(out Vector3 a, out Vector3 b, out float r, out bool box) { Capsule(transform, center, radius, height, direction, out a, out b, out r); box = false; }
		internal static void Capsule(Transform t, Vector3 center, float radius, float height, int dir, out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = AbsScale(t);
			float hs = dir == 0 ? s.x : dir == 1 ? s.y : s.z, rs = dir == 0 ? Mathf.Max(s.y, s.z) : dir == 1 ? Mathf.Max(s.x, s.z) : Mathf.Max(s.x, s.y);
			r = radius * rs;
			float half = Mathf.Max(0f, height * hs * 0.5f - r);
			Vector3 axis = dir == 0 ? t.right : dir == 1 ? t.up : t.forward;
			Vector3 c = t.TransformPoint(center);
			a = c - axis * half; b = c + axis * half;
		}
	}

	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f, stepOffset = 0.3f, skinWidth = 0.08f;
		[NonSerialized] bool m_Grounded;
		[NonSerialized] Vector3 m_Velocity;
		public bool isGrounded { get { return m_Grounded; } }
		// the controllers alive, for the agents that stop short of them
		internal static readonly List<CharacterController> s_Controllers = new List<CharacterController>();
		internal override void Internal_OnCreated() { base.Internal_OnCreated(); s_Controllers.Add(this); }
		internal override void Internal_OnDestroyed() { base.Internal_OnDestroyed(); s_Controllers.Remove(this); }
		internal override void Shape(out Vector3 a, out Vector3 b, out float r, out bool box) { CapsuleCollider.Capsule(transform, center, radius, height, 1, out a, out b, out r); box = false; }
		// moves the transform among the solid colliders that are not its own: sideways it stops at those the capsule meets above the
		// step (and slides along them), a living enemy's parts (kinematic bodies) among them, but not moving bodies (the dead, debris);
		// falling stops on the first one below that has no Rigidbody (none below at all: the height is kept)
		public CollisionFlags Move(Vector3 motion)
		{
			Transform t = transform;
			Vector3 p = t.position + new Vector3(motion.x, 0f, motion.z);
			CollisionFlags f = Sides(ref p) ? CollisionFlags.Sides : CollisionFlags.None;
			m_Grounded = false;
			if (motion.y > 0f) p.y += motion.y;
			else
			{
				Shape(out Vector3 a, out Vector3 b, out float r, out bool box);
				float foot = Mathf.Min(a.y, b.y) - r - t.position.y;
				Vector3 o = new Vector3(p.x, p.y + foot + stepOffset + skinWidth, p.z);
				RaycastHit hit = default(RaycastHit);
				bool any = false;
				foreach (Collider c in s_All)
					if (Solid(c) && Physics.RayCollider(c, o, Vector3.down, any ? hit.distance : float.PositiveInfinity, out RaycastHit h)) { hit = h; any = true; }
				if (any)
				{
					float ground = hit.point.y - foot;
					if (p.y + motion.y <= ground + skinWidth) { p.y = ground; m_Grounded = true; f |= CollisionFlags.Below; }
					else p.y += motion.y;
				}
				else { m_Grounded = true; f |= CollisionFlags.Below; }
			}
			float dt = Time.deltaTime;
			m_Velocity = dt > 0f ? (p - t.position) / dt : Vector3.zero;
			t.position = p;
			return f;
		}

		// sideways, a kinematic body (a living enemy's part) is solid too
		bool Solid(Collider c, bool sideways = false)
		{
			if (!c.Live || c.isTrigger || c.transform.IsChildOf(transform) || Physics.Ignored(gameObject.layer, c.gameObject.layer)) return false;
			Rigidbody rb = c.attachedRigidbody;
			return rb == null || sideways && rb.isKinematic;
		}

		// pushes p (moved sideways) out of the solid colliders that the capsule above the step overlaps there; a collider met
		// mostly above or below is a ceiling or a floor, one the capsule is deep inside lets it out
		bool Sides(ref Vector3 p)
		{
			Shape(out Vector3 a, out Vector3 b, out float r, out bool box);
			Vector3 off = p - transform.position;
			a += off; b += off;
			a.y = Mathf.Min(a.y + stepOffset, b.y);
			bool met = false;
			foreach (Collider c in s_All)
			{
				if (!Solid(c, true)) continue;
				c.Refresh();
				Vector3 s = Physics.OnSegment(a, b, c.w_Bounds.center), q = s;
				for (int i = 0; i < 4; i++) { q = c.Closest(s); s = Physics.OnSegment(a, b, q); }
				q = c.Closest(s);
				Vector3 d = s - q, side = new Vector3(d.x, 0f, d.z);
				float gap = d.magnitude;
				if (gap >= r || gap < 1E-04f || side.magnitude < 0.5f * gap) continue;
				p += side.normalized * (r - gap);
				a += side.normalized * (r - gap); b += side.normalized * (r - gap);
				met = true;
			}
			return met;
		}
	}

	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
}
