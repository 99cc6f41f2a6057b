// Stand-in for the Unity engine (UnityEngine.dll): Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Component members forward to the owning GameObject; Behaviour.enabled switches live state
	/// through the engine only after the behaviour has woken on an active scene object, and
	/// coroutines are advanced by the engine loop.
	/// </summary>
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.m_Transform; } }
		public string tag { get { return m_GameObject.m_Tag; } set { m_GameObject.m_Tag = value; } }
		/// <summary>
		/// An undefined tag simply compares unequal here, unlike Unity, which logs an error.
		/// </summary>
		public bool CompareTag(string tag) { return m_GameObject.m_Tag == tag; }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }

		// Engine hooks: called when the component enters the scene (attached to a scene object or cloned) and when it is really destroyed.
		internal virtual void Internal_OnCreated() { }
		internal virtual void Internal_OnDestroyed() { }

		internal void Attached()
		{
			if (m_GameObject.m_IsAsset) return;
			if (this is MonoBehaviour mb) Engine.Register(mb);
			try { Internal_OnCreated(); } catch (Exception e) { Messages.LogException(e); }
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		[NonSerialized] internal bool m_Live, m_Awoken;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (Engine.building || m_Destroyed || m_GameObject.m_IsAsset || !m_Awoken || !m_GameObject.activeInHierarchy) return;
				if (value && !m_Live) Engine.Enable(this);
				else if (!value && m_Live) Engine.Disable(this);
			}
		}
		public bool isActiveAndEnabled { get { return m_Live; } }

		// Engine hooks: the behaviour became live (enabled on an active object) / stopped being live.
		internal virtual void Internal_OnEnable() { }
		internal virtual void Internal_OnDisable() { }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Started, m_StartPending, m_Registered;
		[NonSerialized] internal Action m_Update, m_LateUpdate, m_FixedUpdate, m_OnGUI;
		[NonSerialized] internal List<Coroutine> m_Coroutines;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (m_Destroyed || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			(m_Coroutines ??= new List<Coroutine>()).Add(c);
			Engine.coroutines.Add(c);
			Engine.Advance(c);
			return c;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_Owner == this) Engine.Finish(routine, false); }
		public void StopAllCoroutines()
		{
			if (m_Coroutines == null) return;
			foreach (var c in m_Coroutines.ToArray()) Engine.Finish(c, false);
		}
	}
}
