using UnityEngine;

/// <summary>
/// Rumble 1: wave 0, checkpoint 1, wave 1 at the gate, checkpoint 3, the four energy points (waves 2-5), the sewers and the end.
/// </summary>
public static class Rumble1Scene
{
	public static void Build()
	{
		GameObject[] t;
		RumbleLevel1Manager m = LevelKit.Rumble<RumbleLevel1Manager>(5, new[] {0, 9, 1, 10, 2, 3, 4, 5, 6, 7, 8, 11}, new[] {12, 13, 14, 15}, 40, out t);
		GameObject go = m.gameObject;
		LevelKit.Off(m.allGos, 2, 37, 39);
		m.gateRocks = LevelKit.Ring(go, "gate", 17f, 4);
		LevelKit.EnergyPoints(m, 6, new[] {25f, 30f, 35f, 40f});
		m.wavesDatabase = LevelKit.Waves(go, "MeleeSoldierAi", new[] {5f, 15f, 25f, 30f, 35f, 40f}, "EndWave1", "EndWave2", "EndPoint1", "EndPoint2", "EndPoint3", "EndPoint4");
		Wiring.Fill(go);
	}
}
