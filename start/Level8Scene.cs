using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene 8, the alien interior: rooms along +z with the first group (trigger 0), four fights (1-4), portals (9 and the waves' ends),
/// checkpoints 1/2/4 (5-7), the end (8), four secrets (10-13), the guard platform patrolling beside the main room and health packs at
/// the start and in the main room.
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

		// The platform patrols the main room 6 m above the path, its local z across the path, so that it rolls round that axis:
		// its beam strikes a player under it, its two guns (up and down) sweep their shots along the path. Its shots report it
		// as their source (Projectile reads its parent BaseEnemy's transform; this one does nothing else).
		GuardPlatform p = m.platform = Wiring.Add<GuardPlatform>(null, "GuardPlatform");
		p.transform.position = new Vector3(0f, 6f, 55f);
		p.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		p.patrolPositions = new[] {LevelKit.Point(m.gameObject, "platformPatrol0", 0f, 55f), LevelKit.Point(m.gameObject, "platformPatrol1", 0f, 75f)};
		foreach (Transform t in p.patrolPositions) t.position += Vector3.up * 6f;
		p.laserR = p.gameObject.AddComponent<LineRenderer>();
		p.muzzle = Wiring.Child(p.gameObject, "muzzle", false).transform;
		p.source = Wiring.Child(p.gameObject, "source", false).transform;
		p.firePoints = new Transform[2];
		for (int i = 0; i < 2; i++)
		{
			p.firePoints[i] = Wiring.Child(p.gameObject, "firePoint" + i).transform;
			p.firePoints[i].localPosition = new Vector3(0f, i == 0 ? 1.5f : -1.5f, 0f);
			p.firePoints[i].localRotation = Quaternion.Euler(i == 0 ? -90f : 90f, 0f, 0f);
		}
		Projectile shot = EnemyPrefabs.Shot<Projectile>("PlatformShot");
		shot.parent = p.gameObject.AddComponent<BaseEnemy>();
		shot.parent.enabled = false;
		p.projectile = shot.gameObject;

		// checkpoint 1 at 10, first room 20, wave 0 at 30, portal 40, checkpoint 2 at 50, main room 60, skull room 70, checkpoint 4 at 80,
		// last room 90, the end 100
		GameObject[] triggers = LevelKit.Triggers(m, 14, new[] {5, 0, 1, 9, 6, 2, 3, 7, 4, 8}, new[] {10, 11, 12, 13}, 10f, 10f,
			side: 30f, secretStep: 10f, secretBase: 9, width: 20f, y: 0f);
		m.endLevelTrigger = triggers[8];
		LevelKit.Keep(m, triggers);
		LevelKit.Health(m.gameObject, 3f, 2f);
		LevelKit.Health(m.gameObject, 3f, 55f);
		LevelKit.Finish(rig, m);
		Wiring.Fill(p.gameObject);
	}
}
