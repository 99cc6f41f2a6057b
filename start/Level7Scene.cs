using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene 7, the alien homeworld: a path along +z through scorpion nests (triggers 0-2), four waves (3-6), checkpoint 2 (12), the end (7)
/// and four secrets off the path (8-11); health packs at the start and past the first wave.
/// </summary>
public static class Level7Scene
{
	public static void Build()
	{
		LevelRig rig = LevelRig.Build();
		Level7Manager m = LevelKit.Manager<Level7Manager>(true, new[] {0f, 45f, 52f, 65f, 75f}, 85f, 3, 10, "portal");
		GameObject go = m.gameObject;
		LevelKit.Off(m.allGos, 4, 8, 9);
		LevelKit.Cutscene(m, rig, 1.5f);
		List<BaseEnemy> stage = new List<BaseEnemy>();
		m.scorpions1 = LevelKit.Place<InsectScorpion>("InsectScorpion", 2, 12f, stage);
		m.scorpions2 = LevelKit.Place<InsectScorpion>("InsectScorpion", 2, 22f, stage);
		m.scorpions3 = LevelKit.Place<InsectScorpion>("InsectScorpion", 2, 32f, stage);
		m.scorpions4 = LevelKit.Place<InsectScorpion>("InsectScorpion", 3, 62f, stage);
		m.stageEnemies = stage.ToArray();
		m.wavesDatabase = new[] {
			LevelKit.Wave(go, 42f, "EndWave1", LevelKit.Prefabs("AlienDaemon", "InsectScorpion", "AlienDaemon"), false, 1f),
			LevelKit.Wave(go, 62f, "EndNearMountainWave", LevelKit.Prefabs("InsectFlying"), false, 1f, 13 + m.scorpions4.Length),
			LevelKit.Wave(go, 72f, "EndWave3", LevelKit.Prefabs("InsectScorpion", "AlienDaemon", "InsectScorpion"), false, 1f),
			LevelKit.Wave(go, 82f, "EndLastWave", LevelKit.Prefabs("AlienDaemon", "AlienDaemon", "InsectScorpion", "AlienDaemon"), false, 1f),
		};
		m.lastWaveInsectsSpawn = LevelKit.Points(go, "insectSpawn", 3, 90f, 10f);
		m.lastWaveInsectsFightPositions = LevelKit.Points(go, "insectFight", 3, 82f, 6f);
		// nests 10, 20, 30; waves 40 (3), 60 (4), 70 (5), 80 (6); checkpoint 2 at 50; the end at 90; secrets beside the path
		GameObject[] t = LevelKit.Triggers(m, 13, new[] {0, 1, 2, 3, 12, 4, 5, 6, 7}, new[] {8, 9, 10, 11}, 10f, 10f,
			side: 30f, secretStep: 10f, secretBase: 7, width: 20f, y: 0f);
		m.endLevelTrigger = t[7];
		LevelKit.Keep(m, t);
		LevelKit.Health(go, 3f, 2f);
		LevelKit.Health(go, 3f, 48f);
		LevelKit.Finish(rig, m);
	}
}
