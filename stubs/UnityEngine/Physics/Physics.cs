// Stand-in for the Unity engine (UnityEngine.dll): Physics queries (exact rays vs sphere/box/capsule), trigger events, OnMouseDown; RaycastHit.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider m_Collider;
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Vector2 textureCoord { get; set; }
		public Collider collider { get { return m_Collider; } }
	}


	public static class Physics
	{
		public const int DefaultRaycastLayers = -5, AllLayers = -1;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public static bool queriesHitTriggers = true;
		internal static int s_Step;
		static readonly bool[,] s_Ignored = new bool[32, 32];

		// the layer collision matrix (Project Settings > Physics): what a CharacterController passes through
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { s_Ignored[layer1, layer2] = s_Ignored[layer2, layer1] = ignore; }
		internal static bool Ignored(int layer1, int layer2) { return s_Ignored[layer1, layer2]; }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
		{
			return ClosestHit(new Ray(origin, direction), maxDistance, layerMask, null, queriesHitTriggers, out hitInfo);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var r = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			foreach (var c in Collider.s_All.ToArray())
				if (Usable(c, layerMask, null, queriesHitTriggers) && RayCollider(c, origin, d, maxDistance, out RaycastHit h)) r.Add(h);
			return r.ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			var r = new List<Collider>();
			foreach (var c in Collider.s_All.ToArray())
				if (Usable(c, layerMask, null, queriesHitTriggers) && (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) r.Add(c);
			return r.ToArray();
		}

		static bool Usable(Collider c, int mask, Transform ignore, bool triggers)
		{
			return c.Live && (ReferenceEquals(ignore, null) || !c.transform.IsChildOf(ignore)) && (mask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger);
		}
		internal static bool ClosestHit(Ray ray, float maxDistance, int mask, Transform ignore, bool triggers, out RaycastHit best)
		{
			best = default(RaycastHit);
			bool any = false;
			var all = Collider.s_All;
			for (int i = 0; i < all.Count; i++)
			{
				var c = all[i];
				if (!Usable(c, mask, ignore, triggers)) continue;
				if (RayCollider(c, ray.origin, ray.direction, any ? best.distance : maxDistance, out RaycastHit h)) { best = h; any = true; }
			}
			return any;
		}

		internal static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a; float l = ab.sqrMagnitude;
			return l < 1E-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
		}

		// exact ray vs the collider's shape; a ray starting inside a shape does not hit it (as in Unity)
		internal static bool RayCollider(Collider c, Vector3 o, Vector3 d, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			d = d.normalized;
			if (d.sqrMagnitude < 0.5f) return false;
			c.Refresh();
			Vector3 a = c.w_A, b = c.w_B; float r = c.w_R;
			Vector3 oc0 = c.w_Bounds.center - o; float along = Vector3.Dot(oc0, d);
			if (along < -c.w_SphereR || along - c.w_SphereR > maxDistance || (oc0 - d * along).sqrMagnitude > c.w_SphereR * c.w_SphereR) return false;
			float t; Vector3 n; Vector2 uv;
			if (c.w_Box)
			{
				Quaternion q = c.w_Q, iq = Quaternion.Inverse(q);
				Vector3 h = b, lo = iq * (o - a), ld = iq * d;
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = 0;
				for (int i = 0; i < 3; i++)
				{
					if (Mathf.Abs(ld[i]) < 1E-09f) { if (lo[i] < -h[i] || lo[i] > h[i]) return false; continue; }
					float t1 = (-h[i] - lo[i]) / ld[i], t2 = (h[i] - lo[i]) / ld[i];
					if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
					if (t1 > tmin) { tmin = t1; axis = i; }
					if (t2 < tmax) tmax = t2;
					if (tmin > tmax) return false;
				}
				if (tmin < 0f) return false;
				t = tmin;
				Vector3 ln = Vector3.zero; ln[axis] = ld[axis] > 0f ? -1f : 1f;
				n = q * ln;
				Vector3 lp = lo + ld * t;
				int u = axis == 0 ? 2 : 0, v = axis == 1 ? 2 : 1;
				uv = new Vector2(h[u] > 0f ? (lp[u] / h[u] + 1f) * 0.5f : 0f, h[v] > 0f ? (lp[v] / h[v] + 1f) * 0.5f : 0f);
			}
			else
			{
				if ((OnSegment(a, b, o) - o).sqrMagnitude <= r * r) return false;
				t = float.PositiveInfinity;
				SphereHit(o, d, a, r, ref t);
				SphereHit(o, d, b, r, ref t);
				Vector3 ba = b - a; float baba = ba.sqrMagnitude;
				if (baba > 1E-12f)
				{
					Vector3 oa = o - a;
					float bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa), rdoa = Vector3.Dot(d, oa), oaoa = oa.sqrMagnitude;
					float A = baba - bard * bard, B = baba * rdoa - baoa * bard, C = baba * oaoa - baoa * baoa - r * r * baba, hh = B * B - A * C;
					if (A > 1E-12f && hh >= 0f)
					{
						float tc = (-B - Mathf.Sqrt(hh)) / A, y = baoa + tc * bard;
						if (tc >= 0f && y > 0f && y < baba && tc < t) t = tc;
					}
				}
				if (float.IsPositiveInfinity(t)) return false;
				Vector3 p = o + d * t;
				n = (p - OnSegment(a, b, p)).normalized;
				Vector3 ln = Quaternion.Inverse(c.transform.rotation) * n;
				uv = new Vector2(0.5f + Mathf.Atan2(ln.x, ln.z) / (2f * Mathf.PI), 0.5f + Mathf.Asin(Mathf.Clamp(ln.y, -1f, 1f)) / Mathf.PI);
			}
			if (t > maxDistance) return false;
			// A box hit here gets a face UV and a sphere or capsule hit gets a spherical UV,
			// unlike Unity, where textureCoord is filled only for a MeshCollider and is zero for
			// other collider types.
			hit = new RaycastHit { m_Collider = c, point = o + d * t, normal = n, distance = t, textureCoord = uv };
			return true;
		}
		static void SphereHit(Vector3 o, Vector3 d, Vector3 c, float r, ref float t)
		{
			Vector3 oc = o - c;
			float b = Vector3.Dot(oc, d), h = b * b - (oc.sqrMagnitude - r * r);
			if (h < 0f) return;
			float s = -b - Mathf.Sqrt(h);
			if (s >= 0f && s < t) t = s;
		}

		// ---- per-frame: rigidbody integration, trigger enter/exit, OnMouseDown ----
		sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
		{
			public bool Equals((Collider, Collider) x, (Collider, Collider) y) { return ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2); }
			public int GetHashCode((Collider, Collider) p) { return RuntimeHelpers.GetHashCode(p.Item1) * 397 ^ RuntimeHelpers.GetHashCode(p.Item2); }
		}
		static HashSet<(Collider, Collider)> s_Pairs = new HashSet<(Collider, Collider)>(new PairComparer()), s_Now = new HashSet<(Collider, Collider)>(new PairComparer());
		struct Entry { public Collider c; public Bounds b; public bool body; }
		static Entry[] s_Entries = new Entry[64];
		static readonly Comparer<Entry> s_ByMinX = Comparer<Entry>.Create((p, q) => p.b.min.x.CompareTo(q.b.min.x));

		internal static void Internal_Step()
		{
			float dt = Time.deltaTime;
			s_Step++;
			if (dt > 0f) foreach (var rb in Rigidbody.s_All.ToArray()) rb.Integrate(dt);
			StepTriggers();
			if (Input.GetMouseButtonDown(0))
			{
				Camera cam = Camera.main;
				if (cam != null && ClosestHit(cam.ScreenPointToRay(Input.mousePosition), cam.farClipPlane, DefaultRaycastLayers, null, queriesHitTriggers, out RaycastHit h))
					h.collider.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			}
		}

		static void StepTriggers()
		{
			var all = Collider.s_All;
			int n = 0, bodyTriggers = 0;
			for (int i = 0; i < all.Count; i++)
			{
				var c = all[i];
				if (!c.Live) continue;
				if (n == s_Entries.Length) Array.Resize(ref s_Entries, n * 2);
				ref Entry e = ref s_Entries[n++];
				e.c = c;
				e.body = c is CharacterController || c.attachedRigidbody != null;
				if (e.body && c.isTrigger) bodyTriggers++;
			}
			// plain static colliders matter only when some trigger has a body
			int m = 0;
			for (int i = 0; i < n; i++)
			{
				Entry e = s_Entries[i];
				if (!e.body && !e.c.isTrigger && bodyTriggers == 0) continue;
				e.c.Refresh(); e.b = e.c.w_Bounds;
				s_Entries[m++] = e;
			}
			n = m;
			Array.Sort(s_Entries, 0, n, s_ByMinX);
			s_Now.Clear();
			for (int i = 0; i < n; i++)
			{
				ref Entry x = ref s_Entries[i];
				float maxX = x.b.max.x;
				for (int j = i + 1; j < n; j++)
				{
					ref Entry y = ref s_Entries[j];
					if (y.b.min.x > maxX) break;
					// This stub does not consult the layer collision matrix set by
					// IgnoreLayerCollision for these pairs, unlike Unity, where colliders on
					// layers set to ignore each other raise no trigger messages.
					if (!(x.c.isTrigger || y.c.isTrigger) || !(x.body || y.body)) continue;
					if (!x.b.Intersects(y.b) || !Overlap(ref x, ref y)) continue;
					if (x.c.attachedRigidbody != null && x.c.attachedRigidbody == y.c.attachedRigidbody) continue;
					s_Now.Add(x.c.m_Serial < y.c.m_Serial ? (x.c, y.c) : (y.c, x.c));
				}
			}
			// Only Enter and Exit messages are sent, unlike Unity, which also sends OnTriggerStay
			// on every physics step while a pair keeps overlapping.
			foreach (var p in s_Pairs) if (!s_Now.Contains(p)) { Send(p.Item1, p.Item2, "OnTriggerExit"); Send(p.Item2, p.Item1, "OnTriggerExit"); }
			foreach (var p in s_Now) if (!s_Pairs.Contains(p)) { Send(p.Item1, p.Item2, "OnTriggerEnter"); Send(p.Item2, p.Item1, "OnTriggerEnter"); }
			var t = s_Pairs; s_Pairs = s_Now; s_Now = t;
		}

		static void Send(Collider to, Collider other, string msg)
		{
			if (to == null) return;
			GameObject g = to.gameObject;
			if (g == null || !g.activeInHierarchy) return;
			g.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = to.attachedRigidbody;
			if (rb != null && rb.gameObject != g && rb.gameObject.activeInHierarchy) rb.gameObject.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
		}

		static bool Overlap(ref Entry ex, ref Entry ey)
		{
			Collider x = ex.c, y = ey.c;
			// Two boxes count as overlapping whenever their world bounds intersect, so rotated
			// boxes can raise trigger messages while apart, unlike Unity, which tests the actual
			// oriented shapes.
			if (x.w_Box && y.w_Box) return true;
			if (x.w_Box) return BoxSeg(x, y);
			if (y.w_Box) return BoxSeg(y, x);
			Vector3 p = OnSegment(x.w_A, x.w_B, (y.w_A + y.w_B) * 0.5f), q = p;
			for (int i = 0; i < 4; i++) { q = OnSegment(y.w_A, y.w_B, p); p = OnSegment(x.w_A, x.w_B, q); }
			float r = x.w_R + y.w_R;
			return (p - q).sqrMagnitude <= r * r;
		}
		static bool BoxSeg(Collider bx, Collider s)
		{
			Vector3 p = OnSegment(s.w_A, s.w_B, bx.w_A), q = p;
			for (int i = 0; i < 4; i++) { q = bx.Closest(p); p = OnSegment(s.w_A, s.w_B, q); }
			q = bx.Closest(p);
			return (p - q).sqrMagnitude <= s.w_R * s.w_R;
		}
	}
}
