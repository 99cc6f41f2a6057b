using UnityEngine;

/// <summary>
/// Scene 3: the caves. Checkpoint 1, waves 0-2, the green rune, the tablet pieces 1-3, piece 4 with wave 3, the altar
/// (armed by a piece), the boss hall and the end portal (on after the boss); doors and the boss stand off the path.
/// allGos: 0-2 pieces 1-3, 3 green rune, 4 altar, 5-8 tablets, 9 end, 10 boss hall, 11 boss, 12 piece 4, then the rest.
/// A cocoon with a flying insect hangs beside the path by piece 2; dynamite lies after the altar, more dynamite and a slow-motion
/// pickup in the boss hall; ammo, health and armour along the path; an energy core at each secret (x = 20).
/// </summary>
public static class Level3Scene
{
	public static void Build()
	{
		LevelRig.Build();
		Level3Manager m = LevelKit.Manager<Level3Manager>(false, new[] {0f, 6f, 11f, 16f, 21f, 46f, 31f, 36f, 56f, 61f}, 62f, 14, 0, "levelSound0", "levelSound1");
		GameObject go = m.gameObject;
		GameObject[] t = LevelKit.Triggers(m, 17, new[] {10, 0, 1, 2, 7, 4, 5, 6, 3, 8, 9, 16, 12}, new[] {11, 13, 14, 15}, off: new[] {8, 12});
		m.endLevelTrigger = t[12];
		m.openFinalDoorTrigger = t[8];
		m.levelDoors = new Door[5];
		for (int i = 0; i < 5; i++) m.levelDoors[i] = LevelKit.Door(go, "door" + i, -10f, 10f + 10f * i);
		m.greenDoors = new[] {LevelKit.Door(go, "greenDoor0", -10f, 25f), LevelKit.Door(go, "greenDoor1", -14f, 25f)};
		for (int i = 0; i < 2; i++) m.greenDoors[i].isLocked = true;
		m.greenDoorGran = Wiring.Child(go, "greenDoorGran");
		m.greenDoorGran2 = Wiring.Child(go, "greenDoorGran2");
		m.tabletsAssebled = LevelKit.Objects(go, "tablet", 4, false);
		m.finalDoor = Wiring.Add<Animator>(go, "finalDoor");
		m.finalDoor.gameObject.AddComponent<AudioSource>();
		m.finalDoorOcclusion = m.finalDoor.gameObject.AddComponent<OcclusionPortal>();
		m.bossScript = (ElementalBoss)LevelKit.Enemy("ElementalBoss", 10f, 58f);
		m.bossScript.centerPoint = LevelKit.Point(go, "bossCenter", 0f, 58f);
		m.stageEnemies = new BaseEnemy[] {m.bossScript};
		GameObject[] all = {t[4], t[5], t[6], t[7], t[8], null, null, null, null, t[12], t[9], m.bossScript.gameObject, t[3],
			t[0], t[1], t[2], t[10], t[16], t[11], t[13], t[14], t[15], m.greenDoorGran, m.greenDoorGran2};
		m.tabletsAssebled.CopyTo(all, 5);
		m.allGos = all;
		m.wavesDatabase = new[] {
			LevelKit.Wave(go, 10f, "EndWave1", LevelKit.Prefabs("MeleeSoldierAi", "ShooterSoldierAi")),
			LevelKit.Wave(go, 15f, "EndWave2", LevelKit.Prefabs("DogAi", "MeleeSoldierAi")),
			LevelKit.Wave(go, 20f, "EndWave3", LevelKit.Prefabs("ShooterSoldierAi", "MeleeSoldierAi")),
			LevelKit.Wave(go, 45f, "EndWave4", LevelKit.Prefabs("MeleeSoldierAi", "DogAi", "ShooterSoldierAi")),
		};
		EnemyPrefabs.Cocoon(new Vector3(4f, 2.5f, 37f), LevelKit.Points(go, "insectFight", 3, 32f, 8f, Vector3.up * 3f));
		LevelKit.Cores(m);
		LevelKit.Health(go, 0f, 3f);
		LevelKit.Ammo(go, 0, 24, 0f, 12f);
		LevelKit.Ammo(go, 0, 24, 0f, 27f);
		LevelKit.Ammo(go, 0, 24, 0f, 42f);
		LevelKit.Health(go, 0f, 49f);
		LevelKit.Ammo(go, 1, 12, 0f, 22f);
		LevelKit.Ammo(go, 1, 12, 0f, 32f);
		LevelKit.Item(go, Pickup.PickupType.Armor, 0, 50, "+50 armor", 0f, 48f);
		LevelKit.Item(go, Pickup.PickupType.Weapon, 2, 4, "Dynamite", 0f, 51f);
		LevelKit.Ammo(go, 2, 4, 0f, 53f);
		LevelKit.Ammo(go, 2, 4, -6f, 57f);
		LevelKit.Ammo(go, 2, 4, -6f, 61f);
		LevelKit.Slowmo(go, 6f, 61f);
		Wiring.Fill(go);
	}
}
