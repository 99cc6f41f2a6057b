using UnityEngine;

/// <summary>
/// Rumble 4: checkpoint 1, wave 0, the three energy points (waves 1-3), then the portal trigger (allGos[5], on once the points
/// are closed) wakes the demon boss behind the fire barrier; its death hands over to scene 5. Dynamite lies at the start, the grenade
/// launcher before the portal, their ammo before the boss's hall.
/// </summary>
public static class Rumble4Scene
{
	public static void Build()
	{
		GameObject[] t;
		Rumble4Manager m = LevelKit.Rumble<Rumble4Manager>(6, new[] {5, 0, 1, 2, 3, 4}, new[] {6, 7, 8}, 6, out t);
		GameObject go = m.gameObject;
		Object.Destroy(m.allGos[5]);
		m.allGos[5] = t[4];
		t[4].SetActive(false);
		m.endLevelTrigger = null;
		LevelKit.EnergyPoints(m, 2, new[] {15f, 20f, 25f});
		m.wavesDatabase = LevelKit.Waves(go, "MeleeSoldierAi", new[] {10f, 15f, 20f, 25f}, "EndWave1", "EndPoint1", "EndPoint2", "EndPoint3");
		m.fireBoarded = Wiring.Child(go, "fireBoarded", false);
		m.portalStart = Wiring.Child(go, "portalStart");
		m.bossSpawnEffect = Wiring.Child(go, "bossSpawnEffect", false);

		DemonBoss b = (DemonBoss)LevelKit.Enemy("DemonBoss", 0f, 45f, true);
		m.bossScript = b;
		b.health = 1500f;
		b.levelManager = m;
		b.wanderingPositions = new[] {LevelKit.Point(go, "wander0", -5f, 45f), LevelKit.Point(go, "wander1", 5f, 45f)};
		b.addSpawnPositions = new[] {LevelKit.Point(go, "addSpawn0", -8f, 40f), LevelKit.Point(go, "addSpawn1", 8f, 40f)};
		b.addPrefab = EnemyPrefabs.Get("MeleeSoldierAi");
		b.projSpawnPos = Wiring.Child(b.gameObject, "projSpawn").transform;
		b.projSpawnPos.localPosition = new Vector3(0f, 2f, 1f);
		b.demonModel = Wiring.Child(b.gameObject, "demonModel");
		b.teleportIn = b.teleportExit = b.bloodEffect = LevelKit.Effect("TeleportEffect", 3f);
		b.projectilePrefab = EngineHost.CreatePrefab("DemonShot");
		b.projectilePrefab.AddComponent<SphereCollider>().isTrigger = true;
		b.projectilePrefab.AddComponent<Rigidbody>().useGravity = false;
		Projectile p = b.projectilePrefab.AddComponent<Projectile>();
		p.flySpeed = 15f;
		p.damage = 10f;
		p.effect = b.teleportIn;
		p.trail = Wiring.Child(b.projectilePrefab, "Trail");
		b.gameObject.SetActive(false);
		// The weapons the boss's own code expects against it (dynamite and the grenade launcher), and their ammo before its hall.
		LevelKit.Item(go, Pickup.PickupType.Weapon, 2, 4, "Dynamite", 0f, 3f);
		LevelKit.Item(go, Pickup.PickupType.Weapon, 4, 8, "Grenade launcher", 0f, 27f);
		LevelKit.Ammo(go, 4, 4, -6f, 32f);
		LevelKit.Ammo(go, 4, 4, 6f, 32f);
		LevelKit.Ammo(go, 2, 4, 0f, 34f);
		Wiring.Fill(go, b.gameObject);
	}
}
