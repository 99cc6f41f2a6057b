using System.Reflection;
using UnityEngine;
using UnityStandardAssets.Utility;

/// <summary>
/// Pieces the rumble scenes share (on top of LevelKit13): the manager with its triggers laid along +z in path order,
/// secrets off the path at x 20, and the energy points with their turning rock rings.
/// </summary>
public static class RumbleKit
{
	/// <summary>
	/// The manager, checkpoint n at z 5n, triggers path[i] at z 5 + 5i, secret triggers at x 20, allGos of n objects (active).
	/// </summary>
	public static T Level<T>(int checkpoints, int[] path, int[] secrets, int allGos, out GameObject[] t) where T : LevelManagerBase
	{
		LevelRig.Build();
		float[] cp = new float[checkpoints];
		for (int i = 0; i < checkpoints; i++) cp[i] = 5f * i;
		T m = LevelKit13.Manager<T>(cp, 5f * path.Length + 5f, 0, 1);
		t = new GameObject[16];
		for (int i = 0; i < path.Length; i++) t[path[i]] = LevelKit13.Trigger(m.gameObject, path[i], 0f, 5f + 5f * i);
		m.secrets = new GameObject[secrets.Length];
		for (int i = 0; i < secrets.Length; i++) m.secrets[i] = t[secrets[i]] = LevelKit13.Trigger(m.gameObject, secrets[i], 20f, 5f * i);
		m.endLevelTrigger = t[path[path.Length - 1]];
		m.allGos = LevelKit13.Objects(m.gameObject, "allGos", allGos, true);
		m.currentRunesOpen = new bool[6];
		return m;
	}

	/// <summary>
	/// n rocks (trigger collider, Rigidbody without gravity) on a ring turning round (0, 3, z).
	/// </summary>
	public static GameObject[] Ring(GameObject parent, string name, float z, int n)
	{
		GameObject ring = Wiring.Child(parent, name);
		ring.transform.position = new Vector3(0f, 3f, z);
		ring.AddComponent<AutoMoveAndRotate>().rotateDegreesPerSecond.value = new Vector3(0f, 30f, 0f);
		GameObject[] rocks = LevelKit13.Objects(ring, name + "Rock", n, true);
		foreach (GameObject r in rocks)
		{
			r.AddComponent<BoxCollider>().isTrigger = true;
			r.AddComponent<Rigidbody>().useGravity = false;
		}
		return rocks;
	}

	/// <summary>
	/// Energy points: point i's particles are allGos[first + i]; its rocks and branches turn on a ring at z.
	/// </summary>
	public static void Points(LevelManagerBase m, int first, float[] z)
	{
		GameObject[] points = new GameObject[z.Length], branches = new GameObject[z.Length];
		for (int i = 0; i < z.Length; i++)
		{
			points[i] = m.allGos[first + i];
			points[i].transform.position = new Vector3(0f, 1f, z[i]);
			GameObject[] rocks = Ring(m.gameObject, "point" + (i + 1), z[i], 3);
			m.GetType().GetField("point" + (i + 1) + "Rocks").SetValue(m, rocks);
			branches[i] = Wiring.Child(rocks[0].transform.parent.gameObject, "branches");
		}
		m.GetType().GetField("pointsParticles").SetValue(m, points);
		m.GetType().GetField("branchesParticles").SetValue(m, branches);
	}

	/// <summary>
	/// Waves of a single enemy class each, spawned near z[i] and reported to msgs[i].
	/// </summary>
	public static Wave[] Waves(GameObject go, string enemy, float[] z, params string[] msgs)
	{
		Wave[] w = new Wave[msgs.Length];
		for (int i = 0; i < w.Length; i++) w[i] = LevelKit13.Wave(go, new[] {enemy, enemy}, z[i], msgs[i]);
		return w;
	}
}

/// <summary>
/// Rumble 1: wave 0, checkpoint 1, wave 1 at the gate, checkpoint 3, the four energy points (waves 2-5), the sewers and the end.
/// </summary>
public static class Rumble1Scene
{
	public static void Build()
	{
		GameObject[] t;
		RumbleLevel1Manager m = RumbleKit.Level<RumbleLevel1Manager>(5, new[] {0, 9, 1, 10, 2, 3, 4, 5, 6, 7, 8, 11}, new[] {12, 13, 14, 15}, 40, out t);
		GameObject go = m.gameObject;
		foreach (int i in new[] {2, 37, 39}) m.allGos[i].SetActive(false);
		m.gateRocks = RumbleKit.Ring(go, "gate", 17f, 4);
		RumbleKit.Points(m, 6, new[] {25f, 30f, 35f, 40f});
		m.wavesDatabase = RumbleKit.Waves(go, "MeleeSoldierAi", new[] {5f, 15f, 25f, 30f, 35f, 40f}, "EndWave1", "EndWave2", "EndPoint1", "EndPoint2", "EndPoint3", "EndPoint4");
		Wiring.Fill(go);
	}
}
