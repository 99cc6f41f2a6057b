using UnityEngine;

/// <summary>
/// Rumble 3: wave 0, checkpoint 2, wave 1, checkpoint 4, wave 2, the tension zone and the end.
/// </summary>
public static class Rumble3Scene
{
	public static void Build()
	{
		GameObject[] t;
		Rumble3Manager m = LevelKit.Rumble<Rumble3Manager>(5, new[] {0, 7, 1, 8, 2, 3, 9}, new[] {4, 5, 6}, 3, out t);
		LevelKit.Off(m.allGos, 0, 1, 2);
		m.wavesDatabase = LevelKit.Waves(m.gameObject, "MeleeSoldierAi", new[] {5f, 15f, 25f}, "EndWave1", "EndWave2", "EndWave3");
		Wiring.Fill(m.gameObject);
	}
}
