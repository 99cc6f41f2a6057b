// Stand-in for the Unity engine (UnityEngine.dll): GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_All = new List<GameObject>();
		[NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal string m_Tag = "Untagged";
		[NonSerialized] internal int m_Layer;
		[NonSerialized] internal bool m_ActiveSelf = true, m_IsAsset, m_DontDestroy;

		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool clone)
		{
			m_Name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			s_All.Add(this);
			if (!clone) m_Transform.Attached();
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is stored as the tag in this stub, while Unity throws when the tag is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		/// <summary>
		/// Any int is stored as the layer here, while Unity accepts only layers 0 to 31 and logs an
		/// error for other values.
		/// </summary>
		public int layer { get { return m_Layer; } set { m_Layer = value; } }
		/// <summary>
		/// An undefined tag just gives false in this stub, whereas Unity logs an error for it.
		/// </summary>
		public bool CompareTag(string tag) { return m_Tag == tag; }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (Engine.building || m_IsAsset || m_Destroyed) return;
			bool now = activeInHierarchy;
			if (now && !was) Engine.Wake(this);
			else if (was && !now) Engine.Sleep(this);
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (rt != null && GetComponent(rt) == null) AddComponent(rt);
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			c.Attached();
			if (!Engine.building && !m_IsAsset && activeInHierarchy) Engine.WakeComponent(c);
			return c;
		}
		public T GetComponent<T>()
		{
			var l = m_Components;
			for (int i = 0; i < l.Count; i++) if (l[i] is T t) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			var l = m_Components;
			for (int i = 0; i < l.Count; i++) if (type.IsInstanceOfType(l[i])) return l[i];
			return null;
		}
		public T[] GetComponents<T>() { var r = new List<T>(); foreach (var c in m_Components) if (c is T t) r.Add(t); return r.ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { var a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return (T[])Collect(typeof(T), includeInactive, true, true); }
		public T GetComponentInParent<T>() { var a = GetComponentsInParent<T>(false); return a.Length > 0 ? a[0] : default(T); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return (T[])Collect(typeof(T), includeInactive, false, false); }

		Array Collect(Type type, bool includeInactive, bool down, bool recurse)
		{
			var r = new List<object>();
			if (down) CollectDown(this, type, includeInactive, recurse, r);
			else
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
				{
					var g = t.m_GameObject;
					if (!includeInactive && !g.activeInHierarchy) continue;
					foreach (var c in g.m_Components) if (type.IsInstanceOfType(c)) r.Add(c);
				}
			var arr = Array.CreateInstance(type, r.Count);
			for (int i = 0; i < r.Count; i++) arr.SetValue(r[i], i);
			return arr;
		}
		static void CollectDown(GameObject g, Type type, bool includeInactive, bool recurse, List<object> r)
		{
			if (recurse && !includeInactive && !g.activeInHierarchy) return;
			foreach (var c in g.m_Components) if (type.IsInstanceOfType(c)) r.Add(c);
			if (recurse) foreach (var ch in g.m_Transform.m_Children) CollectDown(ch.m_GameObject, type, includeInactive, true, r);
		}

		// ---- messages ----
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, Messages.NoValue, options, 0); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, options, 0); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, Messages.NoValue, options, 1); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, options, 1); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, Messages.NoValue, options, 2); }

		// ---- find ----
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			string last = parts[parts.Length - 1];
			foreach (var g in s_All)
			{
				if (g.m_Destroyed || g.m_IsAsset || g.m_Name != last || !g.activeInHierarchy) continue;
				Transform t = g.m_Transform.m_Parent;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--, t = t?.m_Parent) ok = t != null && t.m_GameObject.m_Name == parts[i];
				if (ok && (!rooted || t == null)) return g;
			}
			return null;
		}
	}
}
