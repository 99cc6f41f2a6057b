using UnityEngine;

/// <summary>
/// Scene 1: the arrival. Temple start (intro cutscene), wave 0, checkpoint 1, the melee pack and wave 1, wave 2,
/// checkpoint 2, a tornado, the calm zone and the end; secrets off the path at x = 20, each with an energy core.
/// Revolver ammo after waves 0 and 2, health and armour after wave 2.
/// </summary>
public static class Level1Scene
{
	public static void Build()
	{
		LevelRig rig = LevelRig.Build();
		Level1Manager m = LevelKit.Manager<Level1Manager>(false, new[] {0f, 16f, 31f}, 42f, 11, 0);
		GameObject go = m.gameObject;
		LevelKit.Cutscene(m, rig, 3f);
		// Path order: tip 10, wave 0, checkpoint 6, pack + wave 1, wave 2, checkpoint 7, calm 12, energy tip 11, end 8.
		GameObject[] t = LevelKit.Triggers(m, 13, new[] {10, 0, 6, 1, 2, 7, 12, 11, 8}, new[] {3, 4, 5, 9});
		m.endLevelTrigger = t[8];
		m.allGos = t;
		m.pack2Melees = new[] {LevelKit.Enemy("MeleeSoldierAi", 12f, 22f), LevelKit.Enemy("MeleeSoldierAi", 14f, 22f)};
		m.stageEnemies = m.pack2Melees;
		m.wavesDatabase = new[] {
			LevelKit.Wave(go, 10f, "EndWave1", LevelKit.Prefabs("MeleeSoldierAi", "MeleeSoldierAi")),
			LevelKit.Wave(go, 20f, "EndWave2", LevelKit.Prefabs("MeleeSoldierAi", "DogAi")),
			LevelKit.Wave(go, 25f, "EndWave3", LevelKit.Prefabs("ShooterSoldierAi", "MeleeSoldierAi")),
		};
		LevelKit.Cores(m);
		// Pickups and the tornado clear of the checkpoint spots (z 16, 31), the tornado also of the end and the return position (z 42).
		LevelKit.Ammo(go, 0, 24, 0f, 13f);
		LevelKit.Ammo(go, 0, 24, 0f, 26f);
		LevelKit.Health(go, 0f, 27f);
		LevelKit.Item(go, Pickup.PickupType.Armor, 0, 50, "+50 armor", 0f, 28f);
		LevelKit.Tornado(go, 33f, 36f);
		Wiring.Fill(go);
	}
}
