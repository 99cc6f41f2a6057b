// Stand-in for the Unity engine (UnityEngine.dll): Coroutine, yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Yield instructions only hold data for the engine loop; AsyncOperation lacks Unity's
	/// completed event and priority.
	/// </summary>
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
		internal int m_Kind, m_Frame;
		internal double m_Until;
		internal object m_WaitOn;
		internal bool m_Done;
		internal List<Coroutine> m_Waiters;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Stack.Add(routine); }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal float m_Progress;
		internal bool m_Done, m_Allow = true;
		internal int m_Index;
		internal string m_Name;
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Progress; } }
		public bool allowSceneActivation { get { return m_Allow; } set { m_Allow = value; } }
	}
}
