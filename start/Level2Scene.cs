using UnityEngine;

/// <summary>
/// Scene 2: the village. Wave 0, checkpoint 1, the blue, green and yellow totems (their triggers are allGos 60, 59, 61),
/// the temple door, the blocked wave 3 (a bull among it), the end door, checkpoint 5 and the end; the dog cages stand at x = -12.
/// The shotgun lies at the start; ammo, health and armour along the path; an energy core at each secret (x = 20).
/// </summary>
public static class Level2Scene
{
	public static void Build()
	{
		LevelRig.Build();
		Level2Manager m = LevelKit.Manager<Level2Manager>(false, new[] {0f, 11f, 16f, 21f, 26f, 41f}, 47f, 6, 0, "levelSound0");
		GameObject go = m.gameObject;
		// Path order: wave 0, checkpoint 10, blue 1, green 2, yellow 3, block 4, checkpoint 11, end 12.
		GameObject[] t = LevelKit.Triggers(m, 13, new[] {0, 10, 1, 2, 3, 4, 11, 12}, new[] {5, 6, 7, 8, 9});
		m.endLevelTrigger = t[12];
		Leve2StatueIllum[] st = new Leve2StatueIllum[6];
		for (int i = 0; i < 6; i++)
		{
			st[i] = Wiring.Add<Leve2StatueIllum>(go, "statue" + i);
			st[i].mrenderer = st[i].gameObject.AddComponent<MeshRenderer>();
			st[i].mrenderer.material = new Material((Shader)null);
			st[i].baseColorStart = Color.white;
		}
		m.blueSource = st[0]; m.blueReceiver = st[1]; m.GreenSource = st[2]; m.greenReceiver = st[3]; m.YellowSource = st[4]; m.YellowReceiver = st[5];
		// The temple, walled from z 27.5 to 49 (x -18..18): its door before wave 3's hall, the end door after it.
		m.templeDoor = Leaf(go, "templeDoor", 27.5f);
		m.endDoor = Leaf(go, "endDoor", 33.9f);
		LevelKit.Wall(go, -18f, 38.25f, 0.4f, 21.5f);
		LevelKit.Wall(go, 18f, 38.25f, 0.4f, 21.5f);
		LevelKit.Wall(go, 0f, 49f, 36.4f, 0.4f);
		m.blockDoor1 = Wiring.Child(go, "blockDoor1", false);
		m.blockdoor2 = Wiring.Child(go, "blockDoor2", false);
		m.dogs1 = new BaseEnemy[18];
		m.dogs = new BaseEnemy[9];
		m.dogsCages1 = new Animator[6];
		m.dogsCages = new Animator[3];
		for (int i = 0; i < 27; i++)
		{
			BaseEnemy d = LevelKit.Enemy("DogAi", -12f - (i % 3), 5f * (i < 18 ? i / 3 : i / 3 - 6), true);
			if (i < 18) m.dogs1[i] = d; else m.dogs[i - 18] = d;
			if (i % 3 == 0)
			{
				Animator cage = Wiring.Add<Animator>(go, "cage" + i / 3);
				if (i < 18) m.dogsCages1[i / 3] = cage; else m.dogsCages[i / 3 - 6] = cage;
			}
		}
		m.stageEnemies = new BaseEnemy[27];
		m.dogs1.CopyTo(m.stageEnemies, 0);
		m.dogs.CopyTo(m.stageEnemies, 18);
		GameObject[] all = new GameObject[62];
		for (int i = 0; i < 13; i++) all[i] = t[i];
		all[13] = m.templeDoor; all[14] = m.endDoor; all[15] = m.blockDoor1; all[16] = m.blockdoor2;
		for (int i = 17; i < 59; i++) all[i] = Wiring.Child(go, "prop" + i);
		all[60] = t[1]; all[59] = t[2]; all[61] = t[3];
		m.allGos = all;
		m.wavesDatabase = new[] {
			LevelKit.Wave(go, 5f, "EndWave1", LevelKit.Prefabs("MeleeSoldierAi", "MeleeSoldierAi")),
			LevelKit.Wave(go, 15f, "FinishBlueWave", LevelKit.Prefabs("MeleeSoldierAi", "ShooterSoldierAi")),
			LevelKit.Wave(go, 25f, "FinishYellowWave", LevelKit.Prefabs("ShooterSoldierAi", "MeleeSoldierAi")),
			LevelKit.Wave(go, 30f, "EndLastWave", LevelKit.Prefabs("MeleeSoldierAi", "ShooterSoldierAi", "DogAi", "BullAi")),
		};
		LevelKit.Cores(m);
		LevelKit.Item(go, Pickup.PickupType.Weapon, 1, 12, "Shotgun", 0f, 3f);
		LevelKit.Ammo(go, 0, 24, 0f, 12f);
		LevelKit.Ammo(go, 1, 12, 0f, 18f);
		LevelKit.Ammo(go, 1, 12, 0f, 23f);
		LevelKit.Ammo(go, 1, 12, 0f, 28f);
		LevelKit.Item(go, Pickup.PickupType.Armor, 0, 50, "+50 armor", 0f, 33f);
		LevelKit.Health(go, 0f, 37f);
		Wiring.Fill(go);
	}

	/// <summary>
	/// A door across the temple at z: a solid leaf 4 m wide on the path (gone when the manager switches it off), walls beside it.
	/// </summary>
	static GameObject Leaf(GameObject go, string name, float z)
	{
		GameObject d = Wiring.Child(go, name);
		d.transform.position = new Vector3(0f, 2f, z);
		d.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 0.2f);
		LevelKit.Beside(go, 0f, z, 18f, 0f);
		return d;
	}
}
