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
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct EmissionModule
		{
			internal ParticleSystem m_System;
			public MinMaxCurve rate { get { return m_System.m_Rate; } set { m_System.m_Rate = value; } }
		}

		public struct LimitVelocityOverLifetimeModule
		{
			internal ParticleSystem m_System;
			public MinMaxCurve limit { get { return m_System.m_Limit; } set { m_System.m_Limit = value; } }
		}

		public Color startColor = Color.white;
		internal MinMaxCurve m_Rate = 10f, m_Limit = 1f;

		public EmissionModule emission { get { return new EmissionModule { m_System = this }; } }
		public LimitVelocityOverLifetimeModule limitVelocityOverLifetime { get { return new LimitVelocityOverLifetimeModule { m_System = this }; } }

		// Nothing is drawn: playing and stopping change nothing that the game reads.
		public void Play() { }
		public void Stop() { }
	}
}
