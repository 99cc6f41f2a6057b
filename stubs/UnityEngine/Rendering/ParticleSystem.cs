// Stand-in for the Unity engine (UnityEngine.dll): ParticleSystem (play state and settings only; modules are write-through handles).
using System;

namespace UnityEngine
{
	public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

	public class ParticleSystem : Component
	{
		[Serializable]
		public struct MinMaxCurve
		{
			public ParticleSystemCurveMode mode;
			public float constantMin, constantMax;
			public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; constantMin = constantMax = constant; }
			public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
			public float constant { get { return constantMax; } set { constantMin = constantMax = value; } }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct EmissionModule
		{
			internal ParticleSystem m_System;
			public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
			public MinMaxCurve rate { get { return m_System.m_Rate; } set { m_System.m_Rate = value; } }
			public MinMaxCurve rateOverTime { get { return m_System.m_Rate; } set { m_System.m_Rate = value; } }
		}

		public struct LimitVelocityOverLifetimeModule
		{
			internal ParticleSystem m_System;
			public bool enabled { get { return m_System.m_LimitEnabled; } set { m_System.m_LimitEnabled = value; } }
			public MinMaxCurve limit { get { return m_System.m_Limit; } set { m_System.m_Limit = value; } }
			public float dampen { get { return m_System.m_Dampen; } set { m_System.m_Dampen = value; } }
		}

		public struct MainModule
		{
			internal ParticleSystem m_System;
			public bool loop { get { return m_System.loop; } set { m_System.loop = value; } }
			public bool playOnAwake { get { return m_System.playOnAwake; } set { m_System.playOnAwake = value; } }
			public float duration { get { return m_System.duration; } set { m_System.duration = value; } }
			public Color startColor { get { return m_System.startColor; } set { m_System.startColor = value; } }
			public float startSize { get { return m_System.startSize; } set { m_System.startSize = value; } }
			public float startSpeed { get { return m_System.startSpeed; } set { m_System.startSpeed = value; } }
			public float startLifetime { get { return m_System.startLifetime; } set { m_System.startLifetime = value; } }
		}

		public bool loop = true, playOnAwake = true;
		public float duration = 5f, startSize = 1f, startSpeed = 5f, startLifetime = 5f, playbackSpeed = 1f;
		public Color startColor = Color.white;
		internal bool m_EmissionEnabled = true, m_LimitEnabled;
		internal MinMaxCurve m_Rate = 10f, m_Limit = 1f;
		internal float m_Dampen = 1f;
		[NonSerialized] bool m_Playing, m_Paused, m_Woken;

		public EmissionModule emission { get { return new EmissionModule { m_System = this }; } }
		public LimitVelocityOverLifetimeModule limitVelocityOverLifetime { get { return new LimitVelocityOverLifetimeModule { m_System = this }; } }
		public MainModule main { get { return new MainModule { m_System = this }; } }
		public bool enableEmission { get { return m_EmissionEnabled; } set { m_EmissionEnabled = value; } }
		public float emissionRate { get { return m_Rate.constant; } set { m_Rate = value; } }

		bool Awake() { if (!m_Woken) { m_Woken = true; m_Playing = playOnAwake; m_Started = Time.time; } return m_Playing; }
		public bool isPlaying { get { return Awake() && !m_Paused && (loop || m_Started + duration + startLifetime > Time.time); } }
		public bool isPaused { get { return m_Paused; } }
		public bool isStopped { get { return !isPlaying && !m_Paused; } }
		[NonSerialized] float m_Started;
		void Each(bool withChildren, Action<ParticleSystem> a)
		{
			if (!withChildren) { a(this); return; }
			foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) a(p);
		}
		public void Play() { Play(true); }
		public void Play(bool withChildren) { Each(withChildren, p => { p.m_Woken = true; if (!p.m_Playing || !p.m_Paused) p.m_Started = Time.time; p.m_Playing = true; p.m_Paused = false; }); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { Each(withChildren, p => { p.m_Woken = true; p.m_Playing = false; p.m_Paused = false; }); }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { Each(withChildren, p => p.m_Paused = p.m_Playing); }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { }
		public void Emit(int count) { }
	}
}
