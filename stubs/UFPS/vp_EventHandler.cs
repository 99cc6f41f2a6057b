// Stand-in for UFPS (Ultimate FPS): the event system (vp_Event, vp_Value, vp_Activity, vp_Attempt, vp_Message, vp_EventHandler, vp_StateEventHandler).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public abstract class vp_Event
{
	public string EventName;

	// binds (add) or unbinds the members of 't' named '<Prefix>_<EventName>'
	internal abstract void Bind(object t, Dictionary<string, MemberInfo> m, bool add);

	protected MethodInfo Method(Dictionary<string, MemberInfo> m, string prefix)
	{
		MemberInfo mi;
		return m.TryGetValue(prefix + "_" + EventName, out mi) ? mi as MethodInfo : null;
	}

	protected static D Add<D>(D d, object t, MethodInfo mi) where D : Delegate
	{
		if (mi == null)
			return d;
		Delegate n = Delegate.CreateDelegate(typeof(D), t, mi, false);
		return n == null ? d : (D)Delegate.Combine(d, n);
	}

	protected static D Remove<D>(D d, object t) where D : Delegate
	{
		if (d == null)
			return null;
		Delegate r = null;
		foreach (Delegate x in d.GetInvocationList())
			if (x.Target != t)
				r = Delegate.Combine(r, x);
		return (D)r;
	}

	internal virtual void Tick() { }
}

public class vp_Value<V> : vp_Event
{
	public delegate T Getter<T>();
	public delegate void Setter<T>(T o);
	public Getter<V> Get;
	public Setter<V> Set;

	public vp_Value() { Get = Empty; Set = Ignore; }
	V Empty() { return default(V); }
	void Ignore(V v) { }

	internal override void Bind(object t, Dictionary<string, MemberInfo> m, bool add)
	{
		MemberInfo mi;
		PropertyInfo p = m.TryGetValue("OnValue_" + EventName, out mi) ? mi as PropertyInfo : null;
		if (p == null)
			return;
		if (add)
		{
			MethodInfo g = p.GetGetMethod(true), s = p.GetSetMethod(true);
			if (g != null && Delegate.CreateDelegate(typeof(Getter<V>), t, g, false) is Getter<V> gd)
				Get = gd;
			if (s != null && Delegate.CreateDelegate(typeof(Setter<V>), t, s, false) is Setter<V> sd)
				Set = sd;
		}
		else
		{
			if (Get.Target == t)
				Get = Empty;
			if (Set.Target == t)
				Set = Ignore;
		}
	}
}

public class vp_Activity : vp_Event
{
	public delegate bool Condition();
	public delegate void Callback();
	public Condition StartConditions, StopConditions;
	public Callback StartCallbacks, StopCallbacks;
	public float AutoDuration;
	public float NextAllowedStartTime, NextAllowedStopTime;
	protected object m_Argument;
	bool m_Active;
	float m_AutoStopTime;

	public object Argument { get { return m_Argument; } set { m_Argument = value; } }

	public bool Active
	{
		get { return m_Active; }
		set
		{
			if (value && !m_Active)
			{
				m_Active = true;
				m_AutoStopTime = Time.time + AutoDuration;
				if (StartCallbacks != null)
					StartCallbacks();
			}
			else if (!value && m_Active)
			{
				m_Active = false;
				if (StopCallbacks != null)
					StopCallbacks();
				m_Argument = null;
			}
		}
	}

	static bool All(Condition c)
	{
		if (c != null)
			foreach (Condition x in c.GetInvocationList())
				if (!x())
					return false;
		return true;
	}

	public bool TryStart(bool startIfAllowed = true)
	{
		if (m_Active)
			return false;
		// A refused start only clears the argument; UFPS's vp_Activity also calls OnFailStart_
		// callbacks, which this stub never binds.
		if (Time.time < NextAllowedStartTime || !All(StartConditions))
		{
			m_Argument = null;
			return false;
		}
		if (startIfAllowed)
			Active = true;
		return true;
	}

	public bool TryStop(bool stopIfAllowed = true)
	{
		if (!m_Active || Time.time < NextAllowedStopTime || !All(StopConditions))
			return false;
		if (stopIfAllowed)
			Active = false;
		return true;
	}

	public void Start(float forcedActiveDuration = 0)
	{
		Active = true;
		NextAllowedStopTime = Time.time + forcedActiveDuration;
	}

	public void Stop(float forcedPauseDuration = 0)
	{
		NextAllowedStartTime = Time.time + forcedPauseDuration;
		Active = false;
	}

	internal override void Tick()
	{
		// Auto-stop is checked in the handler's Update, so it lands on the first frame at or after
		// the time and only while that handler is enabled; UFPS schedules it with a timer.
		if (m_Active && AutoDuration > 0 && Time.time >= m_AutoStopTime)
			Stop();
	}

	internal override void Bind(object t, Dictionary<string, MemberInfo> m, bool add)
	{
		if (add)
		{
			StartConditions = Add(StartConditions, t, Method(m, "CanStart"));
			StopConditions = Add(StopConditions, t, Method(m, "CanStop"));
			StartCallbacks = Add(StartCallbacks, t, Method(m, "OnStart"));
			StopCallbacks = Add(StopCallbacks, t, Method(m, "OnStop"));
		}
		else
		{
			StartConditions = Remove(StartConditions, t);
			StopConditions = Remove(StopConditions, t);
			StartCallbacks = Remove(StartCallbacks, t);
			StopCallbacks = Remove(StopCallbacks, t);
		}
	}
}

public class vp_Activity<V> : vp_Activity
{
	public bool TryStart<T>(T argument)
	{
		if (Active)
			return false;
		m_Argument = argument;
		return TryStart();
	}
}

public class vp_Attempt : vp_Event
{
	public delegate bool Tryer();
	public Tryer Try;

	public vp_Attempt() { Try = AlwaysOK; }
	bool AlwaysOK() { return true; }

	internal override void Bind(object t, Dictionary<string, MemberInfo> m, bool add)
	{
		if (add)
		{
			MethodInfo mi = Method(m, "OnAttempt");
			if (mi != null && Delegate.CreateDelegate(typeof(Tryer), t, mi, false) is Tryer d)
				Try = d;
		}
		else if (Try.Target == t)
			Try = AlwaysOK;
	}
}

public class vp_Message : vp_Event
{
	public delegate void Sender();
	public Sender Send;

	public vp_Message() { Send = Nothing; }
	void Nothing() { }

	internal override void Bind(object t, Dictionary<string, MemberInfo> m, bool add)
	{
		Send = add ? Add(Send, t, Method(m, "OnMessage")) : Remove(Send, t);
	}
}

public class vp_Message<V> : vp_Event
{
	public delegate void Sender<T>(T value);
	public Sender<V> Send;

	public vp_Message() { Send = Nothing; }
	void Nothing(V v) { }

	internal override void Bind(object t, Dictionary<string, MemberInfo> m, bool add)
	{
		Send = add ? Add(Send, t, Method(m, "OnMessage")) : Remove(Send, t);
	}
}

public class vp_Message<V, W> : vp_Event
{
	public delegate void Sender<T, U>(T value1, U value2);
	public Sender<V, W> Send;

	public vp_Message() { Send = Nothing; }
	void Nothing(V v, W w) { }

	internal override void Bind(object t, Dictionary<string, MemberInfo> m, bool add)
	{
		Send = add ? Add(Send, t, Method(m, "OnMessage")) : Remove(Send, t);
	}
}

// Binds every method/property named '<Prefix>_<EventName>' of a registered object to the
// event field '<EventName>' of the handler (UFPS' name-based binding).
public abstract class vp_EventHandler : MonoBehaviour
{
	static Dictionary<Type, Dictionary<string, MemberInfo>> s_Members = new Dictionary<Type, Dictionary<string, MemberInfo>>();
	static Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
	vp_Event[] m_Events;
	HashSet<object> m_Registered = new HashSet<object>();

	protected vp_Event[] Events
	{
		get
		{
			if (m_Events == null)
			{
				FieldInfo[] f;
				if (!s_Fields.TryGetValue(GetType(), out f))
				{
					List<FieldInfo> l = new List<FieldInfo>();
					foreach (FieldInfo x in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
						if (typeof(vp_Event).IsAssignableFrom(x.FieldType))
							l.Add(x);
					s_Fields[GetType()] = f = l.ToArray();
				}
				m_Events = new vp_Event[f.Length];
				for (int i = 0; i < f.Length; i++)
				{
					m_Events[i] = (vp_Event)f[i].GetValue(this);
					m_Events[i].EventName = f[i].Name;
				}
			}
			return m_Events;
		}
	}

	static Dictionary<string, MemberInfo> Members(Type type)
	{
		Dictionary<string, MemberInfo> d;
		if (s_Members.TryGetValue(type, out d))
			return d;
		d = new Dictionary<string, MemberInfo>();
		for (Type x = type; x != null && x != typeof(MonoBehaviour) && x != typeof(object); x = x.BaseType)
			foreach (MemberInfo mi in x.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if ((mi is MethodInfo || mi is PropertyInfo) && mi.Name.IndexOf('_') > 0 && !d.ContainsKey(mi.Name))
					d[mi.Name] = mi;
		s_Members[type] = d;
		return d;
	}

	public void Register(object target)
	{
		if (target == null || !m_Registered.Add(target))
			return;
		Dictionary<string, MemberInfo> m = Members(target.GetType());
		foreach (vp_Event e in Events)
			e.Bind(target, m, true);
	}

	public void Unregister(object target)
	{
		if (target == null || !m_Registered.Remove(target))
			return;
		Dictionary<string, MemberInfo> m = Members(target.GetType());
		foreach (vp_Event e in Events)
			e.Bind(target, m, false);
	}

	protected virtual void Update()
	{
		foreach (vp_Event e in Events)
			e.Tick();
	}
}

// Holds the named states ("Agile0".."Agile5", "Slomo") that the player's components read.
public abstract class vp_StateEventHandler : vp_EventHandler
{
	[NonSerialized]
	public List<string> States = new List<string>();

	public void SetState(string state, bool setActive = true, bool recursive = true, bool includeDisabled = false)
	{
		// Only this list changes, and recursive and includeDisabled are ignored; UFPS passes the
		// state on to each registered vp_Component, which applies its presets.
		States.Remove(state);
		if (setActive)
			States.Add(state);
	}

	public void ResetActivityStates()
	{
		States.Clear();
	}

	public bool StateEnabled(string state)
	{
		return States.Contains(state);
	}
}
