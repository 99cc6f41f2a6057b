// Stand-in for the Unity engine (UnityEngine.dll): the player loop (EngineHost, Time, lifecycle, coroutines, messages, scene loading).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Each Step is one fixed-length frame: time advances, Start runs, fixed steps and physics
	/// follow, then Update, yielded coroutines, navigation and animation, LateUpdate, OnGUI and
	/// end-of-frame coroutines, and finally queued destruction, compaction and any pending scene
	/// load. Per-type message methods are found by reflection and cached, and any exception they
	/// throw is caught and printed as one log line.
	/// </summary>
	public static class EngineHost
	{
		public const float FrameTime = 0.02f;
		public static TextWriter Out = Console.Out;
		public static bool QuitRequested;
		public static void Print(string line) { (Out ?? Console.Out).WriteLine(line); }
		public static void RegisterScene(int buildIndex, string name, Action build) { Engine.scenes.RemoveAll(s => s.name == name || buildIndex >= 0 && s.index == buildIndex); Engine.scenes.Add((buildIndex, name, build)); }
		public static void LoadScene(int buildIndex) { var s = Engine.FindScene(buildIndex, null); if (s.HasValue) Engine.LoadSceneNow(s.Value); }
		public static void LoadScene(string name) { var s = Engine.FindScene(-1, name); if (s.HasValue) Engine.LoadSceneNow(s.Value); }
		public static void Step() { Engine.Step(); }
		public static void Run(float seconds) { for (int i = (int)Math.Round(seconds / Engine.Dt); i > 0; i--) Engine.Step(); }
		public static void Reset() { Engine.Reset(); }
		public static GameObject CreatePrefab(string name) { var g = new GameObject(name, true); g.m_IsAsset = true; return g; }
	}

	public static class Time
	{
		public static float time { get { return (float)Engine.time; } }
		public static float deltaTime { get { return Engine.inFixed ? Engine.fixedDeltaTime : Engine.deltaTime; } }
		public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = Math.Max(0f, value); } }
		/// <summary>
		/// Unlike Unity's measured value, this is always FrameTime after the first frame.
		/// </summary>
		public static float unscaledDeltaTime { get { return Engine.frameCount > 0 ? EngineHost.FrameTime : 0f; } }
		public static float fixedDeltaTime { get { return Engine.fixedDeltaTime; } set { Engine.fixedDeltaTime = Math.Max(0.0001f, value); } }
	}

	internal sealed class TypeMessages
	{
		internal MethodInfo Awake, Start, OnEnable, OnDisable, OnDestroy, Update, LateUpdate, FixedUpdate, OnGUI, OnLevelWasLoaded;
	}

	internal static class Messages
	{
		internal static readonly object NoValue = new object();
		static readonly Dictionary<(Type, string), (MethodInfo mi, Type p)[]> s_Cache = new Dictionary<(Type, string), (MethodInfo, Type)[]>();

		internal static (MethodInfo mi, Type p)[] Find(Type type, string name)
		{
			if (s_Cache.TryGetValue((type, name), out var r)) return r;
			var list = new List<(MethodInfo mi, Type p)>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					var ps = m.GetParameters();
					if (ps.Length > 1) continue;
					Type p = ps.Length == 1 ? ps[0].ParameterType : null;
					if (!list.Exists(x => x.p == p)) list.Add((m, p));
				}
			return s_Cache[(type, name)] = list.ToArray();
		}
		internal static MethodInfo Find0(Type t, string name) { foreach (var e in Find(t, name)) if (e.p == null) return e.mi; return null; }
		static (MethodInfo mi, Type p) Pick(Type t, string name, object value)
		{
			var ms = Find(t, name);
			if (value != NoValue)
				foreach (var e in ms) if (e.p != null && (value == null ? !e.p.IsValueType : e.p.IsInstanceOfType(value))) return e;
			foreach (var e in ms) if (e.p == null) return e;
			return default;
		}

		internal static void Send(GameObject go, string name, object value, SendMessageOptions options, int mode)
		{
			bool found = false;
			if (!go.m_Destroyed)
			{
				if (mode == 0) found = SendTo(go, name, value);
				else if (mode == 1) for (Transform t = go.m_Transform; t != null; t = t.m_Parent) found |= SendTo(t.m_GameObject, name, value);
				else found = Broadcast(go, name, value);
			}
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}
		static bool Broadcast(GameObject go, string name, object value)
		{
			bool found = SendTo(go, name, value);
			var ch = go.m_Transform.m_Children;
			for (int i = 0; i < ch.Count; i++) found |= Broadcast(ch[i].m_GameObject, name, value);
			return found;
		}
		static bool SendTo(GameObject go, string name, object value)
		{
			if (go.m_IsAsset || !go.activeInHierarchy) return false;
			bool found = false;
			var comps = go.m_Components;
			for (int i = 0; i < comps.Count; i++)
			{
				if (!(comps[i] is MonoBehaviour mb) || mb.m_Destroyed) continue;
				var e = Pick(mb.GetType(), name, value);
				if (e.mi == null) continue;
				found = true;
				Invoke(mb, e.mi, e.p == null ? null : new[] { value });
			}
			return found;
		}
		internal static void Invoke(MonoBehaviour mb, MethodInfo mi, object[] args)
		{
			try
			{
				object r = mi.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (r is IEnumerator en && !mb.m_Destroyed) mb.StartCoroutine(en);
			}
			catch (Exception e) { LogException(e); }
		}
		internal static void LogException(Exception e)
		{
			string where = "?";
			System.Reflection.MethodBase m = null;
			// The first frame outside the runtime is where the game's code failed.
			foreach (var f in new System.Diagnostics.StackTrace(e, false).GetFrames())
				if ((m = f.GetMethod()) != null && m.DeclaringType != null && !(m.DeclaringType.Namespace ?? "").StartsWith("System") && !(m.DeclaringType.Namespace ?? "").StartsWith("Internal")) break;
			if (m != null)
			{
				Type t = m.DeclaringType; string mn = m.Name;
				if (t != null && t.Name.StartsWith("<") && t.DeclaringType != null) { mn = t.Name.Substring(1, Math.Max(0, t.Name.IndexOf('>') - 1)); t = t.DeclaringType; }
				where = (t != null ? t.Name + "." : "") + mn;
			}
			// The exception becomes one line naming the failing method, without the full stack
			// trace Unity logs.
			EngineHost.Print("[log] Exception: " + e.GetType().Name + ": " + e.Message + " at " + where);
		}
	}

	internal static class Engine
	{
		internal const double Dt = EngineHost.FrameTime;
		internal static double time, unscaledTime, levelLoadTime, fixedAccum;
		internal static float timeScale = 1f, deltaTime, fixedDeltaTime = 0.02f;
		internal static int frameCount;
		internal static bool building, inFixed, dirty;
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<(Object obj, double at)> timedDestroy = new List<(Object, double)>();
		internal static readonly List<(int index, string name, Action build)> scenes = new List<(int, string, Action)>();
		internal static (int index, string name, Action build)? pendingLoad;
		internal static readonly List<AsyncOperation> asyncOps = new List<AsyncOperation>();
		static readonly Dictionary<Type, TypeMessages> s_Types = new Dictionary<Type, TypeMessages>();

		internal static TypeMessages Info(Type t)
		{
			if (s_Types.TryGetValue(t, out var i)) return i;
			i = new TypeMessages
			{
				Awake = Messages.Find0(t, "Awake"), Start = Messages.Find0(t, "Start"), OnEnable = Messages.Find0(t, "OnEnable"),
				OnDisable = Messages.Find0(t, "OnDisable"), OnDestroy = Messages.Find0(t, "OnDestroy"), Update = Messages.Find0(t, "Update"),
				LateUpdate = Messages.Find0(t, "LateUpdate"), FixedUpdate = Messages.Find0(t, "FixedUpdate"), OnGUI = Messages.Find0(t, "OnGUI"),
			};
			foreach (var e in Messages.Find(t, "OnLevelWasLoaded")) if (e.p == typeof(int)) i.OnLevelWasLoaded = e.mi;
			return s_Types[t] = i;
		}
		static Action Bind(MonoBehaviour mb, MethodInfo mi)
		{
			if (mi == null) return null;
			if (mi.ReturnType == typeof(void)) return (Action)Delegate.CreateDelegate(typeof(Action), mb, mi);
			return () => Messages.Invoke(mb, mi, null);
		}
		static void Call(MonoBehaviour mb, MethodInfo mi) { if (mi != null) Messages.Invoke(mb, mi, null); }

		internal static void Register(MonoBehaviour mb)
		{
			if (mb.m_Registered) return;
			mb.m_Registered = true;
			behaviours.Add(mb);
			var ti = Info(mb.GetType());
			mb.m_Update = Bind(mb, ti.Update); mb.m_LateUpdate = Bind(mb, ti.LateUpdate);
			mb.m_FixedUpdate = Bind(mb, ti.FixedUpdate); mb.m_OnGUI = Bind(mb, ti.OnGUI);
		}

		// ---- activation ----
		internal static void Wake(GameObject go)
		{
			var comps = go.m_Components;
			for (int i = 0; i < comps.Count; i++)
			{
				if (go.m_Destroyed || !go.activeInHierarchy) return;
				WakeComponent(comps[i]);
			}
			var ch = go.m_Transform.m_Children;
			for (int i = 0; i < ch.Count; i++)
			{
				if (go.m_Destroyed || !go.activeInHierarchy) return;
				var c = ch[i].m_GameObject;
				if (c.m_ActiveSelf && !c.m_Destroyed) Wake(c);
			}
		}
		internal static void WakeComponent(Component c)
		{
			if (!(c is Behaviour b) || c.m_Destroyed) return;
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				if (b is MonoBehaviour mb) Call(mb, Info(mb.GetType()).Awake);
			}
			if (b.m_Enabled && !b.m_Live && !b.m_Destroyed && b.m_GameObject.activeInHierarchy) Enable(b);
		}
		internal static void Enable(Behaviour b)
		{
			b.m_Live = true;
			try { b.Internal_OnEnable(); } catch (Exception e) { Messages.LogException(e); }
			if (b is MonoBehaviour mb)
			{
				if (!mb.m_Started && !mb.m_StartPending) { mb.m_StartPending = true; pendingStart.Add(mb); }
				Call(mb, Info(mb.GetType()).OnEnable);
			}
		}
		internal static void Disable(Behaviour b)
		{
			b.m_Live = false;
			try { b.Internal_OnDisable(); } catch (Exception e) { Messages.LogException(e); }
			if (b is MonoBehaviour mb) Call(mb, Info(mb.GetType()).OnDisable);
		}
		internal static void Sleep(GameObject go)
		{
			var comps = go.m_Components;
			for (int i = 0; i < comps.Count; i++)
			{
				if (comps[i] is Behaviour b && b.m_Live) Disable(b);
				if (comps[i] is MonoBehaviour mb) mb.StopAllCoroutines();
			}
			var ch = go.m_Transform.m_Children;
			for (int i = 0; i < ch.Count; i++) if (ch[i].m_GameObject.m_ActiveSelf) Sleep(ch[i].m_GameObject);
		}
		internal static void MakeAsset(GameObject go)
		{
			go.m_IsAsset = true;
			foreach (var c in go.m_Components)
			{
				if (c is Behaviour b) b.m_Live = false;
				if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.m_Registered = false; dirty = true; }
				try { c.Internal_OnDestroyed(); } catch (Exception e) { Messages.LogException(e); }
			}
			foreach (var ch in go.m_Transform.m_Children) MakeAsset(ch.m_GameObject);
		}

		// ---- destruction ----
		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.m_Destroyed) return;
			if (o is GameObject go)
			{
				if (!go.m_IsAsset && go.activeInHierarchy) Sleep(go);
				DestroyTree(go);
				var p = go.m_Transform.m_Parent;
				if (p != null) p.m_Children.Remove(go.m_Transform);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (o is Component c) { DestroyComponent(c); c.m_GameObject.m_Components.Remove(c); }
			else o.m_Destroyed = true;
			dirty = true;
		}
		static void DestroyTree(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray()) DestroyComponent(c);
			foreach (var ch in go.m_Transform.m_Children.ToArray()) DestroyTree(ch.m_GameObject);
			go.m_Destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			if (c is Behaviour b && b.m_Live) Disable(b);
			if (c is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				if (mb.m_Awoken && !mb.m_GameObject.m_IsAsset) Call(mb, Info(mb.GetType()).OnDestroy);
				mb.m_Registered = false;
			}
			c.m_Destroyed = true;
			if (!c.m_GameObject.m_IsAsset) try { c.Internal_OnDestroyed(); } catch (Exception e) { Messages.LogException(e); }
		}
		static void Compact()
		{
			if (!dirty) return;
			dirty = false;
			behaviours.RemoveAll(b => !b.m_Registered);
			coroutines.RemoveAll(c => c.m_Done);
			GameObject.s_All.RemoveAll(g => g.m_Destroyed);
		}

		// ---- coroutines ----
		internal static void Advance(Coroutine c)
		{
			while (!c.m_Done)
			{
				var e = c.m_Stack[c.m_Stack.Count - 1];
				bool moved;
				try { moved = e.MoveNext(); }
				catch (Exception ex) { Messages.LogException(ex); Finish(c, true); return; }
				if (c.m_Done) return;
				if (!moved)
				{
					c.m_Stack.RemoveAt(c.m_Stack.Count - 1);
					if (c.m_Stack.Count == 0) { Finish(c, true); return; }
					continue;
				}
				object y = e.Current;
				c.m_Frame = frameCount;
				c.m_Kind = 0;
				if (y is WaitForSeconds w) { c.m_Kind = 1; c.m_Until = time + w.m_Seconds; }
				else if (y is WaitForEndOfFrame) c.m_Kind = 2;
				else if (y is WaitForFixedUpdate) c.m_Kind = 3;
				else if (y is Coroutine co) { if (!co.m_Done) { c.m_Kind = 4; (co.m_Waiters ??= new List<Coroutine>()).Add(c); } }
				else if (y is IEnumerator ie) { c.m_Stack.Add(ie); continue; }
				else if (y is AsyncOperation op) { c.m_Kind = 5; c.m_WaitOn = op; }
				return;
			}
		}
		internal static void Finish(Coroutine c, bool natural)
		{
			if (c.m_Done) return;
			c.m_Done = true;
			dirty = true;
			c.m_Owner.m_Coroutines?.Remove(c);
			if (c.m_Waiters != null)
				foreach (var w in c.m_Waiters)
					if (!w.m_Done) { w.m_Kind = 0; Advance(w); }
		}
		static void RunCoroutines(int phase)
		{
			int n = coroutines.Count;
			for (int i = 0; i < n; i++)
			{
				var c = coroutines[i];
				if (c.m_Done) continue;
				switch (c.m_Kind)
				{
					case 0: if (phase != 0 || c.m_Frame >= frameCount) continue; break;
					case 1: if (phase != 0 || c.m_Frame >= frameCount || time < c.m_Until - 1e-6) continue; break;
					case 2: if (phase != 2) continue; break;
					case 3: if (phase != 3 || c.m_Frame >= frameCount) continue; break;
					case 5: if (phase != 0 || !((AsyncOperation)c.m_WaitOn).m_Done) continue; break;
					default: continue;
				}
				Advance(c);
			}
		}

		// ---- the frame ----
		internal static void Step()
		{
			frameCount++;
			unscaledTime += Dt;
			// Every frame lasts exactly FrameTime, unlike Unity, where frame length is measured
			// real time, so deltaTime only changes with timeScale.
			deltaTime = (float)(Dt * timeScale);
			time += Dt * timeScale;
			Input.NextFrame();
			// Start runs before the physics step (and again before Update for what that step made).
			RunStarts();
			fixedAccum += Dt * timeScale;
			bool fixedRan = false;
			// At most ten fixed steps run per frame; Unity limits catch-up by
			// Time.maximumDeltaTime instead.
			for (int k = 0; k < 10 && fixedAccum >= fixedDeltaTime - 1e-7; k++)
			{
				fixedAccum -= fixedDeltaTime;
				fixedRan = true;
				inFixed = true;
				int nf = behaviours.Count;
				for (int i = 0; i < nf; i++)
				{
					var b = behaviours[i];
					if (b.m_Live && b.m_Started && b.m_FixedUpdate != null) try { b.m_FixedUpdate(); } catch (Exception e) { Messages.LogException(e); }
				}
				inFixed = false;
			}
			// WaitForFixedUpdate coroutines resume once after all of the frame's fixed steps,
			// whereas Unity resumes them after each fixed step.
			if (fixedRan) RunCoroutines(3);
			// Physics steps once per frame after every FixedUpdate of the frame, whereas Unity
			// simulates after each fixed step.
			Physics.Internal_Step();
			RunStarts();
			int n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				var b = behaviours[i];
				if (b.m_Live && b.m_Started && b.m_Update != null) try { b.m_Update(); } catch (Exception e) { Messages.LogException(e); }
			}
			RunCoroutines(0);
			UnityEngine.AI.NavMeshAgent.Internal_StepAll();
			Animator.Internal_StepAll();
			n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				var b = behaviours[i];
				if (b.m_Live && b.m_Started && b.m_LateUpdate != null) try { b.m_LateUpdate(); } catch (Exception e) { Messages.LogException(e); }
			}
			// OnGUI runs once per frame here, while Unity calls it for each GUI event, at least
			// layout and repaint.
			n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				var b = behaviours[i];
				if (b.m_Live && b.m_Started && b.m_OnGUI != null) try { b.m_OnGUI(); } catch (Exception e) { Messages.LogException(e); }
			}
			RunCoroutines(2);
			for (int i = timedDestroy.Count - 1; i >= 0; i--)
				if (time >= timedDestroy[i].at - 1e-6) { destroyQueue.Add(timedDestroy[i].obj); timedDestroy.RemoveAt(i); }
			for (int guard = 0; guard < 100 && destroyQueue.Count > 0; guard++)
			{
				var q = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (var o in q) DestroyNow(o);
			}
			Compact();
			if (pendingLoad.HasValue)
			{
				var p = pendingLoad.Value;
				pendingLoad = null;
				asyncOps.Clear();
				LoadSceneNow(p);
			}
			else if (asyncOps.Count > 0)
			{
				var op = asyncOps[0];
				// Progress climbs 0.3, 0.6, 0.9 over three frames and the scene loads on the next
				// frame that allows activation, a fixed pace unlike Unity's, which follows real
				// loading.
				if (op.m_Progress < 0.9f) op.m_Progress = Math.Min(0.9f, op.m_Progress + 0.3f);
				else if (op.m_Allow)
				{
					asyncOps.RemoveAt(0);
					var s = FindScene(op.m_Index, op.m_Name);
					if (s.HasValue) LoadSceneNow(s.Value);
					op.m_Progress = 1f;
					op.m_Done = true;
				}
			}
		}
		static void RunStarts()
		{
			var keep = new List<MonoBehaviour>();
			for (int guard = 0; guard < 20 && pendingStart.Count > 0; guard++)
			{
				var list = pendingStart;
				pendingStart = new List<MonoBehaviour>();
				foreach (var mb in list)
				{
					if (mb.m_Destroyed || !mb.m_Registered) { mb.m_StartPending = false; continue; }
					if (!mb.m_Live) { keep.Add(mb); continue; }
					mb.m_StartPending = false;
					mb.m_Started = true;
					Call(mb, Info(mb.GetType()).Start);
				}
			}
			pendingStart.AddRange(keep);
		}

		// ---- scenes ----
		internal static (int index, string name, Action build)? FindScene(int index, string name)
		{
			foreach (var s in scenes) if (name != null ? s.name == name : s.index == index && index >= 0) return s;
			Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings");
			return null;
		}
		internal static void LoadSceneNow((int index, string name, Action build) s)
		{
			foreach (var g in GameObject.s_All.ToArray())
				if (!g.m_Destroyed && !g.m_IsAsset && g.m_Transform.m_Parent == null && !g.m_DontDestroy) DestroyNow(g);
			Application.s_Level = s.index;
			Application.s_LevelName = s.name;
			levelLoadTime = time;
			building = true;
			try { s.build?.Invoke(); }
			catch (Exception e) { Messages.LogException(e); }
			finally { building = false; }
			foreach (var g in GameObject.s_All.ToArray())
				if (!g.m_Destroyed && !g.m_IsAsset && g.m_Transform.m_Parent == null && g.m_ActiveSelf) Wake(g);
			foreach (var mb in behaviours.ToArray())
			{
				if (!mb.m_Registered || mb.m_Destroyed || !mb.m_Awoken || !mb.m_GameObject.activeInHierarchy) continue;
				var mi = Info(mb.GetType()).OnLevelWasLoaded;
				if (mi != null) Messages.Invoke(mb, mi, new object[] { s.index });
			}
			EngineHost.Print("[scene] " + s.index + " " + s.name);
			Compact();
		}

		internal static void Reset()
		{
			foreach (var g in GameObject.s_All.ToArray())
			{
				foreach (var c in g.m_Components)
				{
					if (c.m_Destroyed) continue;
					c.m_Destroyed = true;
					if (c is MonoBehaviour mb) mb.m_Registered = false;
					if (!g.m_IsAsset) try { c.Internal_OnDestroyed(); } catch (Exception e) { Messages.LogException(e); }
				}
				g.m_Destroyed = true;
			}
			foreach (var c in coroutines) c.m_Done = true;
			GameObject.s_All.Clear(); behaviours.Clear(); pendingStart.Clear(); coroutines.Clear();
			destroyQueue.Clear(); timedDestroy.Clear(); asyncOps.Clear(); pendingLoad = null;
			time = unscaledTime = levelLoadTime = fixedAccum = 0;
			deltaTime = 0f; timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0;
			building = inFixed = dirty = false;
			EngineHost.QuitRequested = false;
			Input.Reset();
			Settings.Reset();
			Random.Reset();
		}
	}
}
