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
		LevelRig rig;
		Level8Manager m = AlienKit.Manager<Level8Manager>(out rig, 10, new[] {0f, 12f, 52f, 65f, 82f, 75f}, 1, 95f);
		AlienKit.Off(m.allGos, 0, 4, 5, 6, 7, 8, 9);
		for (int i = 1; i <= 3; i++) m.allGos[i].AddComponent<OcclusionPortal>();
		m.daemon = EnemyPrefabs.Get("AlienDaemon");
		m.spider = EnemyPrefabs.Get("AlienSpider");
		m.eye = EnemyPrefabs.Get("AlienEye");
		m.bug = EnemyPrefabs.Get("InsectFlying");
		m.group1Spawns = AlienKit.Points(m.gameObject, "group1Spawn", 7, 18f, 9f);
		m.groups12FightPositions = AlienKit.Points(m.gameObject, "group12Fight", 4, 15f, 8f);
		m.eyesSpawnMain = AlienKit.Points(m.gameObject, "eyesSpawnMain", 3, 68f, 8f);
		m.eyesFightPosMain = AlienKit.Points(m.gameObject, "eyesFightMain", 4, 64f, 8f);
		m.eyesSpawnAS = AlienKit.Points(m.gameObject, "eyesSpawnAS", 3, 78f, 8f);
		m.eyesFightPosAs = AlienKit.Points(m.gameObject, "eyesFightAS", 4, 74f, 8f);
		m.lastRoomSpawn = AlienKit.Points(m.gameObject, "lastRoomSpawn", 3, 98f, 8f);
		m.lastRoomFP = AlienKit.Points(m.gameObject, "lastRoomFP", 4, 94f, 8f);
		m.pushEffect = Wiring.Child(m.gameObject, "pushEffect", false);
		m.wavesDatabase = new[] {
			AlienKit.Wave(m, 32f, "EndWave1", new[] {m.daemon, m.spider, m.daemon}),
			AlienKit.Wave(m, 62f, "EndWave2", new[] {m.daemon, m.spider, m.daemon, m.daemon}),
			AlienKit.Wave(m, 72f, "EndWave3", new[] {m.spider, m.daemon, m.spider}),
			AlienKit.Wave(m, 92f, "EndWave4", new GameObject[0], 26),
		};
		m.stageEnemies = new BaseEnemy[0];

		// The platform floats high beside the main room, out of its beam's reach of the path.
		GuardPlatform p = m.platform = Wiring.Add<GuardPlatform>(null, "GuardPlatform");
		p.transform.position = new Vector3(60f, 20f, 55f);
		p.patrolPositions = AlienKit.Points(m.gameObject, "platformPatrol", 2, 65f, 70f);
		foreach (Transform t in p.patrolPositions) t.position += new Vector3(60f, 20f, 0f);
		p.laserR = p.gameObject.AddComponent<LineRenderer>();
		p.muzzle = Wiring.Child(p.gameObject, "muzzle", false).transform;
		p.source = Wiring.Child(p.gameObject, "source", false).transform;
		p.firePoints = AlienKit.Points(p.gameObject, "firePoint", 2, 0f, 1f);
		p.projectile = AlienKit.Effect("PlatformShot");

		// checkpoint 1 at 10, first room 20, wave 0 at 30, portal 40, checkpoint 2 at 50, main room 60, skull room 70, checkpoint 4 at 80,
		// last room 90, the end 100
		AlienKit.Triggers(m, new[] {5, 0, 1, 9, 6, 2, 3, 7, 4, 8}, 10f, 8, 10, 13);
		AlienKit.Finish(rig, m);
		Wiring.Fill(p.gameObject);
	}
}
