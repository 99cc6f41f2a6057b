// Stand-in for the Unity engine (UnityEngine.dll): Object (fake null, Instantiate with reference remapping, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal string m_Name = "";
		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] int m_Id = ++s_NextId;
		static int s_NextId;

		public string name
		{
			// A destroyed object still returns its name in this stub; Unity throws
			// MissingReferenceException when the name of a destroyed object is read.
			get { return this is Component c ? (c.m_GameObject != null ? c.m_GameObject.m_Name : "") : m_Name; }
			set { if (this is Component c) c.m_GameObject.m_Name = value; else m_Name = value; }
		}
		public override string ToString() { return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return o is Object other ? this == other : (o == null && m_Destroyed); }
		public override int GetHashCode() { return m_Id; }

		static bool Alive(Object o) { return !o.m_Destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			bool xn = (object)x == null, yn = (object)y == null;
			if (xn && yn) return true;
			if (yn) return !Alive(x);
			if (xn) return !Alive(y);
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return (object)exists != null && Alive(exists); }

		// ---- Destroy ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			if (t > 0f) Engine.timedDestroy.Add((obj, Engine.time + t));
			else Engine.destroyQueue.Add(obj);
		}
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// An object anywhere in a hierarchy marks that hierarchy's root here, while Unity acts
			// only on root GameObjects and logs a warning otherwise.
			if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
		}

		// ---- Find ----
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { var a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (var go in GameObject.s_All)
			{
				if (go.m_Destroyed || go.m_IsAsset || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (var c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			var arr = Array.CreateInstance(type.IsSubclassOf(typeof(Object)) || type == typeof(Object) ? type : typeof(Object), list.Count);
			for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
			return (Object[])arr;
		}

		// ---- Instantiate ----
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, false, (position, rotation)); }

		static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 p, Quaternion r)? pose)
		{
			if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.m_GameObject;
			if (srcGo == null)
			{
				// Objects outside a GameObject are copied shallowly here, so the clone shares any
				// referenced arrays, lists or class instances with the original; Unity clones them
				// through serialization.
				var o = (Object)original.MemberwiseClone();
				o.m_Id = ++s_NextId;
				o.m_Name = original.m_Name + "(Clone)";
				return o;
			}
			var map = new Dictionary<Object, Object>();
			var pairs = new List<(Component, Component)>();
			var gos = new List<GameObject>();
			GameObject root = CloneTree(srcGo, map, pairs, gos);
			root.m_Name = srcGo.m_Name + "(Clone)";
			foreach (var (s, d) in pairs) CopyFields(s, d, map);
			Transform st = srcGo.transform, rt = root.transform;
			Vector3 wp = st.position; Quaternion wr = st.rotation;
			if (parent != null)
			{
				rt.Link(parent);
				if (pose.HasValue) { rt.position = pose.Value.p; rt.rotation = pose.Value.r; }
				else if (worldStays) { rt.position = wp; rt.rotation = wr; }
			}
			else if (pose.HasValue) { rt.m_LocalPosition = pose.Value.p; rt.m_LocalRotation = pose.Value.r; }
			else { rt.m_LocalPosition = wp; rt.m_LocalRotation = wr; }
			bool asset = parent != null && parent.gameObject.m_IsAsset;
			foreach (var g in gos)
			{
				g.m_IsAsset = asset;
				foreach (var c in g.m_Components) c.Attached();
			}
			if (!asset && !Engine.building && root.activeInHierarchy) Engine.Wake(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs, List<GameObject> gos)
		{
			var g = new GameObject(src.m_Name, true);
			gos.Add(g);
			g.m_Tag = src.m_Tag; g.m_Layer = src.m_Layer; g.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = g;
			Transform s = src.transform, t = g.transform;
			map[s] = t;
			t.m_LocalPosition = s.m_LocalPosition; t.m_LocalRotation = s.m_LocalRotation; t.m_LocalScale = s.m_LocalScale;
			foreach (var c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				var d = (Component)Activator.CreateInstance(c.GetType(), true);
				d.m_GameObject = g;
				g.m_Components.Add(d);
				map[c] = d;
				pairs.Add((c, d));
			}
			foreach (var ch in s.m_Children)
			{
				if (ch.m_Destroyed) continue;
				var cg = CloneTree(ch.m_GameObject, map, pairs, gos);
				cg.transform.m_Parent = t; t.m_Children.Add(cg.transform);
			}
			return g;
		}

		// ---- field copy (serialization stand-in) ----
		static readonly Dictionary<Type, FieldInfo[]> s_Plans = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> s_HasRefs = new Dictionary<Type, bool>();
		static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static FieldInfo[] Plan(Type type)
		{
			if (s_Plans.TryGetValue(type, out var plan)) return plan;
			bool engine = type.Assembly == typeof(Object).Assembly;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized) continue;
					if (!engine && !(Serialized(f) && Serializable(f.FieldType))) continue;
					list.Add(f);
				}
			return s_Plans[type] = list.ToArray();
		}
		static bool Serialized(FieldInfo f) { return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)); }
		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			// Any non-generic struct counts as serializable here, while Unity's serializer copies
			// custom structs only when they carry [Serializable].
			if (t.IsValueType) return !t.IsGenericType || t.IsDefined(typeof(SerializableAttribute), false);
			return t.IsClass && !t.IsAbstract && UserSerializable(t);
		}
		static bool UserSerializable(Type t) { return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System"); }
		static bool HasRefs(Type t)
		{
			if (s_HasRefs.TryGetValue(t, out bool r)) return r;
			s_HasRefs[t] = false;
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum && (!f.FieldType.IsValueType || HasRefs(f.FieldType))) { r = true; break; }
			return s_HasRefs[t] = r;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
			foreach (var f in Plan(src.GetType())) f.SetValue(dst, Dup(f.GetValue(src), map, 0));
		}

		static object Dup(object v, Dictionary<Object, Object> map, int depth)
		{
			// A null field stays null in the clone here; Unity's serializer fills null
			// serializable class, array and list fields with empty instances.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || depth > 10) return v;
			if (v is Array a)
			{
				var et = t.GetElementType();
				if (et.IsPrimitive || et.IsEnum || et == typeof(string) || (et.IsValueType && !HasRefs(et))) return a.Clone();
				var r = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Dup(a.GetValue(i), map, depth + 1), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) l.Add(Dup(x, map, depth + 1));
				return l;
			}
			if (t.IsValueType)
			{
				if (!HasRefs(t)) return v;
				object copy = s_MemberwiseClone.Invoke(v, null);
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) f.SetValue(copy, Dup(f.GetValue(v), map, depth + 1));
				return copy;
			}
			if (UserSerializable(t))
			{
				object copy;
				try { copy = Activator.CreateInstance(t, true); } catch { copy = RuntimeHelpers.GetUninitializedObject(t); }
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
					foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (Serialized(f) && Serializable(f.FieldType)) f.SetValue(copy, Dup(f.GetValue(v), map, depth + 1));
				return copy;
			}
			return v;
		}
	}
}
