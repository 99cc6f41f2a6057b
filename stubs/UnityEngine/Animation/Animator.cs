// Stand-in for the Unity engine (UnityEngine.dll): Animator (parameters kept, a settable current state, OnAnimatorMove), AnimatorStateInfo, legacy Animation.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Parameters are stored by name hash but no state machine runs, so the current state never
	/// follows them, unlike Unity.
	/// </summary>
	public struct AnimatorStateInfo
	{
		internal int m_FullPath, m_Short;
		internal float m_Time;
		public int nameHash { get { return m_FullPath; } }
	}

	public class Animator : Behaviour
	{
		internal static readonly List<Animator> s_All = new List<Animator>();
		static readonly Dictionary<Type, MethodInfo> s_Move = new Dictionary<Type, MethodInfo>();
		public float speed = 1f;
		[NonSerialized] Dictionary<int, object> m_Params;
		[NonSerialized] string m_State = "Base Layer.Idle";
		[NonSerialized] float m_StateTime;

		internal override void Internal_OnCreated() { base.Internal_OnCreated(); s_All.Add(this); }
		internal override void Internal_OnDestroyed() { base.Internal_OnDestroyed(); s_All.Remove(this); }

		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) { h ^= b; h *= 16777619; }
			return (int)h;
		}
		Dictionary<int, object> P { get { return m_Params ??= new Dictionary<int, object>(); } }
		T Get<T>(int id) { return P.TryGetValue(id, out object v) && v is T t ? t : default(T); }
		/// <summary>
		/// A trigger stays set here, unlike Unity, where a transition consumes it.
		/// </summary>
		public void SetTrigger(string name) { P[StringToHash(name)] = true; }
		public void SetBool(string name, bool value) { P[StringToHash(name)] = value; }
		public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
		public void SetFloat(string name, float value) { P[StringToHash(name)] = value; }
		public void SetInteger(string name, int value) { P[StringToHash(name)] = value; }
		public int GetInteger(string name) { return Get<int>(StringToHash(name)); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			int dot = m_State.LastIndexOf('.');
			return new AnimatorStateInfo { m_FullPath = StringToHash(m_State), m_Short = StringToHash(m_State.Substring(dot + 1)), m_Time = (Time.time - m_StateTime) * speed };
		}

		internal static void Internal_StepAll()
		{
			foreach (var a in s_All.ToArray())
			{
				if (a.m_Destroyed || !a.isActiveAndEnabled) continue;
				foreach (var c in a.gameObject.GetComponents<MonoBehaviour>())
				{
					if (c.m_Destroyed || !c.isActiveAndEnabled) continue;
					MethodInfo m = MoveMethod(c.GetType());
					if (m == null) continue;
					try { m.Invoke(c, null); }
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
				}
			}
		}
		static MethodInfo MoveMethod(Type t)
		{
			if (s_Move.TryGetValue(t, out MethodInfo m)) return m;
			for (Type b = t; b != null && m == null && b != typeof(MonoBehaviour); b = b.BaseType)
				m = b.GetMethod("OnAnimatorMove", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return s_Move[t] = m;
		}
	}


	// legacy animation: a clip plays until Stop (clips are not modelled)
	public class Animation : Behaviour
	{
		[NonSerialized] string m_Playing;
		/// <summary>
		/// Always returns true, unlike Unity, which returns false when the animation cannot be
		/// played.
		/// </summary>
		public bool Play(string animation) { m_Playing = animation; return true; }
		public void Stop(string name) { if (m_Playing == name) m_Playing = null; }
	}
}
