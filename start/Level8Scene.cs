using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene 8, the alien interior: rooms along +z with the first group (trigger 0), four fights (1-4), portals (9 and the waves' ends),
/// checkpoints 1/2/4 (5-7), the end (8), four secrets (10-13) and the guard platform patrolling beside the main room.
/// </summary>
public static class Level8Scene
{
	public static void Build()
	{
		LevelRig rig = LevelRig.Build();
		Level8Manager m = LevelKit.Manager<Level8Manager>(true, new[] {0f, 12f, 52f, 65f, 82f, 75f}, 95f, 1, 10, "portal");
		LevelKit.Off(m.allGos, 0, 4, 5, 6, 7, 8, 9);
		for (int i = 1; i <= 3; i++) m.allGos[i].AddComponent<OcclusionPortal>();
		m.daemon = EnemyPrefabs.Get("AlienDaemon");
		m.spider = EnemyPrefabs.Get("AlienSpider");
		m.eye = EnemyPrefabs.Get("AlienEye");
		m.bug = EnemyPrefabs.Get("InsectFlying");
		m.group1Spawns = LevelKit.Points(m.gameObject, "group1Spawn", 7, 18f, 9f);
		m.groups12FightPositions = LevelKit.Points(m.gameObject, "group12Fight", 4, 15f, 8f);
		m.eyesSpawnMain = LevelKit.Points(m.gameObject, "eyesSpawnMain", 3, 68f, 8f);
		m.eyesFightPosMain = LevelKit.Points(m.gameObject, "eyesFightMain", 4, 64f, 8f);
		m.eyesSpawnAS = LevelKit.Points(m.gameObject, "eyesSpawnAS", 3, 78f, 8f);
		m.eyesFightPosAs = LevelKit.Points(m.gameObject, "eyesFightAS", 4, 74f, 8f);
		m.lastRoomSpawn = LevelKit.Points(m.gameObject, "lastRoomSpawn", 3, 98f, 8f);
		m.lastRoomFP = LevelKit.Points(m.gameObject, "lastRoomFP", 4, 94f, 8f);
		m.pushEffect = Wiring.Child(m.gameObject, "pushEffect", false);
		m.wavesDatabase = new[] {
			LevelKit.Wave(m.gameObject, 32f, "EndWave1", new[] {m.daemon, m.spider, m.daemon}, false, 1f),
			LevelKit.Wave(m.gameObject, 62f, "EndWave2", new[] {m.daemon, m.spider, m.daemon, m.daemon}, false, 1f),
			LevelKit.Wave(m.gameObject, 72f, "EndWave3", new[] {m.spider, m.daemon, m.spider}, false, 1f),
			LevelKit.Wave(m.gameObject, 92f, "EndWave4", new GameObject[0], false, 1f, 26),
		};

		// The platform floats high beside the main room, out of its beam's reach of the path.
		GuardPlatform p = m.platform = Wiring.Add<GuardPlatform>(null, "GuardPlatform");
		p.transform.position = new Vector3(60f, 20f, 55f);
		p.patrolPositions = LevelKit.Points(m.gameObject, "platformPatrol", 2, 65f, 70f);
		foreach (Transform t in p.patrolPositions) t.position += new Vector3(60f, 20f, 0f);
		p.laserR = p.gameObject.AddComponent<LineRenderer>();
		p.muzzle = Wiring.Child(p.gameObject, "muzzle", false).transform;
		p.source = Wiring.Child(p.gameObject, "source", false).transform;
		p.firePoints = LevelKit.Points(p.gameObject, "firePoint", 2, 0f, 1f);
		p.projectile = LevelKit.Effect("PlatformShot", 1.5f);

		// checkpoint 1 at 10, first room 20, wave 0 at 30, portal 40, checkpoint 2 at 50, main room 60, skull room 70, checkpoint 4 at 80,
		// last room 90, the end 100
		m.endLevelTrigger = LevelKit.Triggers(m, 14, new[] {5, 0, 1, 9, 6, 2, 3, 7, 4, 8}, new[] {10, 11, 12, 13}, 10f, 10f,
			side: 30f, secretStep: 10f, secretBase: 9, width: 20f, y: 0f)[8];
		LevelKit.Finish(rig, m);
		Wiring.Fill(p.gameObject);
	}
}
