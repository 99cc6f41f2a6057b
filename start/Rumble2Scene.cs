using UnityEngine;

/// <summary>
/// Rumble 2: the abominations, wave 0, the assassins (wave 1), checkpoint 1, wave 2, the laser traps and the pilot, wave 3, the end.
/// </summary>
public static class Rumble2Scene
{
	public static void Build()
	{
		GameObject[] t;
		Rumble2Manager m = LevelKit.Rumble<Rumble2Manager>(6, new[] {0, 1, 2, 12, 3, 4, 5, 6, 14, 13}, new[] {8, 9, 10, 11}, 17, out t);
		GameObject go = m.gameObject;
		LevelKit.Off(m.allGos, 0, 2, 3, 5, 7, 9);
		LevelKit.EnergyPoints(m, 11, new[] {10f, 15f, 25f, 45f});
		m.abSpawn1 = LevelKit.Point(go, "abSpawn1", 8f, 8f);
		m.abSpawn2 = LevelKit.Point(go, "abSpawn2", -8f, 8f);
		m.abomination = EnemyPrefabs.Get("BruteSoldierAi");
		m.wavesDatabase = LevelKit.Waves(go, "MeleeSoldierAi", new[] {10f, 15f, 25f, 45f}, "EndWave1", "EndWave2", "EndWave3", "EndWave4");
		m.wavesDatabase[1].enemies = LevelKit.Prefabs("AssassinAI", "AssassinAI");
		Wiring.Fill(go);
	}
}
