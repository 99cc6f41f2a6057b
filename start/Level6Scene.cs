using UnityEngine;

/// <summary>
/// Scene 6: the temple, along +z. Wave 0 behind doors 0/1, checkpoint 1, wave 1 behind doors 2/3,
/// checkpoint 3, the brood talk, two brutes, the generators talk and the two generators before door 4 (locked until both
/// fall), checkpoint 6, horror, the tubes + wave 2 behind doors 4/5, wave 3 (it shows the temple plates 12/13), the temple
/// barrier allGos[0], the boss trigger 14 and the boss; the exit trigger 15 appears after the boss dies. Secrets at x = 20.
/// The MP40 lies past wave 1, the grenade launcher before the temple (the boss takes double damage from it and dynamite); health
/// packs at the start, past door 4 and before the temple.
/// </summary>
public static class Level6Scene
{
	public static void Build()
	{
		LevelRig rig = LevelRig.Build();
		// Each checkpoint stands just past what saves it, clear of the triggers before it.
		Level6Manager m = LevelKit.Manager<Level6Manager>(false, new[] {0f, 12f, 7f, 22f, 17f, 32f, 42f, 53f, 66.5f}, 102f, 10, 0, "levelSound0", "levelSound1");
		GameObject go = m.gameObject;
		GameObject[] t = LevelKit.Triggers(m, 20, new[] {0, 4, 1, 5, 16, 19, 18, 6, 17, 2, 3, 12, 13, 14}, new[] {7, 8, 9, 10, 11}, off: new[] {12, 13});
		t[15] = LevelKit.Trigger(go, 15, new Vector3(0f, 1f, 100f), active: false);
		m.endLevelTrigger = t[15];
		// Doors: 0/1 after trigger 0, 2/3 after trigger 1, 4 (the generators' door) before checkpoint 6, 5 after trigger 2.
		float[] doorZ = {7.5f, 7.5f, 17.5f, 17.5f, 37.5f, 52.5f};
		m.levelDoors = new Door[6];
		m.doorsRenderer = new MeshRenderer[4];
		for (int i = 0; i < 6; i++)
		{
			m.levelDoors[i] = LevelKit.Door(go, "Door" + i, i % 2 == 1 && i < 4 ? -20f : 0f, doorZ[i]);
			if (i < 4) (m.doorsRenderer[i] = m.levelDoors[i].doorGo.AddComponent<MeshRenderer>()).sharedMaterial = new Material((Shader)null);
		}
		m.levelDoors[4].isLocked = true;
		// allGos: 0 the temple barrier, 4/5 the plates (triggers 12/13), 79/80 the generators' meshes (hidden when they fall), 92-94 the Easy extras; then the triggers.
		GameObject[] all = LevelKit.Objects(go, "allGo", 95, true);
		all[0] = Wiring.Child(go, "TempleBarrier");
		all[4] = t[12];
		all[5] = t[13];
		for (int i = 0; i < 2; i++)
		{
			Level6Generator g = Wiring.Add<Level6Generator>(go, "Generator" + i);
			g.transform.position = new Vector3(i == 0 ? -6f : 6f, 1f, 35f);
			g.levelManager = m;
			g.number = i;
			g.explosion = Wiring.Child(g.gameObject, "explosion", false);
			// The whole generator is its first mesh, which is shot at and hidden when it falls.
			g.firstMesh = Wiring.Child(g.gameObject, "firstMesh");
			g.firstMesh.tag = "Destructible";
			g.firstMesh.AddComponent<BoxCollider>();
			g.secondMesh = Wiring.Child(g.gameObject, "secondMesh", false);
			g.debris = LevelKit.Objects(g.gameObject, "debris", 2, false);
			foreach (GameObject d in g.debris) d.AddComponent<Rigidbody>();
			all[79 + i] = g.firstMesh;
		}
		for (int i = 92; i < 95; i++) all[i].SetActive(false);
		m.allGos = all;
		LevelKit.Keep(m, t);
		m.TempleDoor = all[0];
		// The tubes: particles and debris off, the creature inside disabled and dead until TeethiesFree.
		m.tubesParticles = LevelKit.Objects(go, "tubeParticles", 6, false);
		m.tubesOriginalMeshes = LevelKit.Objects(go, "tubeMesh", 6, true);
		m.tubesDebris1 = LevelKit.Objects(go, "tubeDebrisA", 6, false);
		m.tubesDebris2 = LevelKit.Objects(go, "tubeDebrisB", 6, false);
		m.tubeTeethies = new BaseEnemy[6];
		for (int i = 0; i < 6; i++)
		{
			m.tubesDebris2[i].AddComponent<Rigidbody>();
			m.tubeTeethies[i] = LevelKit.Enemy("Teethy", -12f, 50f + 3f * i, true);
			m.tubeTeethies[i].isDead = true;
		}
		m.brutesSapwnPositions = new[] {LevelKit.Point(go, "bruteSpawn0", 10f, 35f), LevelKit.Point(go, "bruteSpawn1", -10f, 35f)};
		m.bruteSapwn = EnemyPrefabs.Get("BruteSoldierAi");
		m.nexusEffect = Wiring.Child(go, "nexusEffect", false);
		m.waveEffect = Wiring.Child(go, "waveEffect", false);
		m.bossPlaceEffect = LevelKit.Point(go, "bossPlace", 0f, 95f);
		m.boss = (HitlerBoss)LevelKit.Enemy("HitlerBoss", 0f, 95f, true);
		m.boss.manager = m;
		m.boss.energyGunPickup = LevelKit.Drop("EnergyGunPickup", Pickup.PickupType.Weapon, 5, 60, "Energy gun", true);
		m.boss.fightPositions = new[] {LevelKit.Point(go, "bossFight0", -5f, 92f), LevelKit.Point(go, "bossFight1", 5f, 92f)};
		m.boss.TowerPlaces = new[] {LevelKit.Point(go, "tower", 0f, 98f)};
		m.boss.spheresPhase3Place = m.boss.fightPositions;
		// The boss's floor fire (a trigger zone, off until it holds its tower) burns round the tower.
		m.boss.fireCollider.transform.parent = null;
		m.boss.fireCollider.transform.position = m.boss.TowerPlaces[0].position;
		LevelKit.Item(go, Pickup.PickupType.Weapon, (int)Pickup.WeaponType.Mp40, 50, "MP40", 0f, 27f);
		LevelKit.Item(go, Pickup.PickupType.Weapon, (int)Pickup.WeaponType.GrenadeLauncher, 4, "Grenade launcher", 0f, 67f);
		m.wavesDatabase = new[] {
			LevelKit.Wave(go, 5f, "EndWave1", LevelKit.Prefabs("ShooterSoldierAi", "MeleeSoldierAi")),
			LevelKit.Wave(go, 15f, "EndWave2", LevelKit.Prefabs("ShooterSoldierAi", "ShielderSoldierAi")),
			LevelKit.Wave(go, 50f, "EndWave3", LevelKit.Prefabs("BruteSoldierAi", "MeleeSoldierAi")),
			LevelKit.Wave(go, 55f, "EndWave4", LevelKit.Prefabs("ShooterSoldierAi", "DogAi")),
		};
		// Health as the player comes in, past the generators' door and before the temple.
		foreach (float z in new[] {3f, 44f, 64f}) LevelKit.Health(go, 4f, z);
		Wiring.Fill(go);
	}
}
