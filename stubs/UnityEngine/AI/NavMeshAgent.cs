// Stand-in for the Unity engine (UnityEngine.dll): NavMeshAgent and NavMesh (no mesh: agents walk straight along the ground toward their destination, stopping short of the player).
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public Vector3 normal { get; set; }
		public bool hit { get; set; }
		public int mask { get; set; }
	}

	public struct OffMeshLinkData
	{
		public Vector3 startPos { get; set; }
		public Vector3 endPos { get; set; }
	}

	public sealed class NavMeshPath
	{
		internal Vector3[] m_Corners = new Vector3[0];
		public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } }
		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
	}

	public static class NavMesh
	{
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			// Always succeeds at the given point, whatever the distance or mask; Unity returns
			// false when no NavMesh lies within maxDistance.
			hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, hit = true, mask = 1 };
			return true;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		internal static readonly List<NavMeshAgent> s_All = new List<NavMeshAgent>();
		public float speed = 3.5f, angularSpeed = 120f, stoppingDistance, radius = 0.5f, baseOffset;
		public bool updatePosition = true, updateRotation = true;
		[NonSerialized] Vector3 m_Next, m_Velocity, m_Destination;
		[NonSerialized] bool m_HasPath, m_Stopped, m_Synced;

		internal override void Internal_OnCreated() { base.Internal_OnCreated(); s_All.Add(this); }
		internal override void Internal_OnDestroyed() { base.Internal_OnDestroyed(); s_All.Remove(this); }
		internal override void Internal_OnEnable() { base.Internal_OnEnable(); Snap(); }
		void Snap() { m_Next = transform.position; m_Velocity = Vector3.zero; m_HasPath = false; m_Synced = true; }
		Vector3 Pos { get { if (!m_Live) return transform.position; if (!m_Synced) Snap(); if (updatePosition) m_Next = transform.position; return m_Next; } }

		public Vector3 nextPosition { get { return Pos; } set { m_Next = value; m_Synced = true; if (updatePosition) transform.position = value; } }
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public Vector3 destination { get { return m_HasPath ? m_Destination : Pos; } set { SetDestination(value); } }
		/// <summary>
		/// Always false here: this stub has no off-mesh links, and CompleteOffMeshLink does
		/// nothing.
		/// </summary>
		public bool isOnOffMeshLink { get { return false; } }
		public OffMeshLinkData currentOffMeshLinkData { get { return new OffMeshLinkData { startPos = Pos, endPos = destination }; } }
		public void CompleteOffMeshLink() { }
		public float remainingDistance { get { return m_HasPath ? Vector3.Distance(Pos, m_Destination) : 0f; } }
		public bool isStopped { get { return m_Stopped; } set { m_Stopped = value; if (value) m_Velocity = Vector3.zero; } }
		public void Stop() { isStopped = true; }
		public void Resume() { isStopped = false; }
		public bool SetDestination(Vector3 target)
		{
			if (!isActiveAndEnabled) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
			m_Destination = target; m_HasPath = true;
			return true;
		}
		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			// Always a straight two-corner complete path; Unity routes around obstacles and can
			// give a partial or invalid path.
			path.m_Corners = new[] { Pos, targetPosition };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}
		public void ResetPath() { m_HasPath = false; m_Velocity = Vector3.zero; }
		public void Move(Vector3 offset) { Vector3 p = Pos; nextPosition = Clear(p, p + offset); }
		public bool Warp(Vector3 newPosition) { m_Synced = true; m_Next = newPosition; transform.position = newPosition; m_HasPath = false; m_Velocity = Vector3.zero; return true; }

		// a move from p to np stops short of a player (a CharacterController about the agent's height): the agent's radius beyond
		// its capsule, going round it; one already closer is put out at that distance unless it moves away
		Vector3 Clear(Vector3 p, Vector3 np)
		{
			foreach (CharacterController cc in CharacterController.s_Controllers)
			{
				if (!cc.Live || Mathf.Abs(np.y - cc.transform.position.y) > cc.height) continue;
				Vector3 d = np - cc.transform.position, was = p - cc.transform.position;
				d.y = was.y = 0f;
				float min = radius + cc.radius;
				if (d.sqrMagnitude >= min * min || d.sqrMagnitude > was.sqrMagnitude) continue;
				if (d.sqrMagnitude < 1E-08f) d = was.sqrMagnitude > 1E-08f ? was : -transform.forward;
				Vector3 q = cc.transform.position + d.normalized * min;
				np = new Vector3(q.x, np.y, q.z);
			}
			return np;
		}

		internal static void Internal_StepAll()
		{
			float dt = Time.deltaTime;
			foreach (var a in s_All.ToArray())
				if (!a.m_Destroyed && a.isActiveAndEnabled) a.Step(dt);
		}
		void Step(float dt)
		{
			Vector3 p = Pos;
			m_Velocity = Vector3.zero;
			if (!m_HasPath || m_Stopped || dt <= 0f) return;
			// along the ground: a raised destination is not climbed to
			Vector3 to = m_Destination - p;
			to.y = 0f;
			// The agent moves at full speed at once, with no acceleration or avoidance of other
			// agents; Unity's agent accelerates and steers round other agents.
			float dist = to.magnitude, step = Mathf.Min(speed * dt, dist - stoppingDistance);
			if (step <= 0f) return;
			Vector3 dir = to / dist, np = Clear(p, p + dir * step);
			m_Velocity = (np - p) / dt;
			m_Next = np;
			if (updatePosition) transform.position = np;
			Vector3 flat = new Vector3(dir.x, 0f, dir.z);
			if (updateRotation && flat.sqrMagnitude > 1E-06f)
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
		}
	}
}
