// Stand-in for the Unity engine (UnityEngine.dll): Random (seedable via InitState).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();
		// A reset host starts from the same seed, so that a run of the same input plays the same game.
		internal static void Reset() { rng = new System.Random(1); }
		public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			return max > min ? rng.Next(min, max) : max + 1 + rng.Next(0, min - max);
		}
		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f), t = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(1f - z * z);
				return new Vector3(r * Mathf.Cos(t), r * Mathf.Sin(t), z);
			}
		}
		public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }
	}
}
