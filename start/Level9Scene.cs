using UnityEngine;

/// <summary>
/// Scene 9, the sleep chambers: five sleeping guardians along +z (triggers 0-4), the boss hall (5, also allGos[5]) with TheHermit,
/// the end portal holding trigger 6 (loads the credits) and the death trigger it replaces; two walls in the hall give cover, health,
/// armour and ammo lie before and in the hall.
/// </summary>
public static class Level9Scene
{
	public static void Build()
	{
		LevelRig rig = LevelRig.Build();
		Level9Manager m = LevelKit.Manager<Level9Manager>(true, new[] {0f, 62f}, 70f, 11, 9, "portal");
		LevelKit.Off(m.allGos, 7, 8);
		m.defenders = new[] {EnemyPrefabs.Get("AlienDaemon"), EnemyPrefabs.Get("AlienSpider")};
		m.fightPositionsD = LevelKit.Points(m.gameObject, "defendersFight", 4, 30f, 10f);
		m.fogColors = new[] {Color.gray, Color.green, Color.yellow, Color.red, Color.magenta};
		m.defaultFogColor = Color.gray;
		m.ObjectsToActivate = new GameObject[5];
		m.ObjectsToDeactivate = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			GameObject t = LevelKit.Trigger(null, i, new Vector3(0f, 0f, 10f * (i + 1)), 20f);
			m.ObjectsToDeactivate[i] = Wiring.Child(t, "sleepingGuardian" + i);
			m.ObjectsToActivate[i] = Wiring.Child(t, "deadGuardian" + i, false);
			LevelKit.Keep(m, t);
		}
		m.allGos[5] = LevelKit.Trigger(null, 5, new Vector3(0f, 0f, 60f), 20f);
		m.endPortal = Wiring.Child(null, "endPortal", false);
		m.endLevelTrigger = LevelKit.Trigger(m.endPortal, 6, new Vector3(0f, 0f, 80f), 20f);
		m.enddeathTrigger = Wiring.Child(null, "endDeathTrigger");
		m.enddeathTrigger.AddComponent<DeathTrigger>();
		m.enddeathTrigger.AddComponent<BoxCollider>().isTrigger = true;
		m.enddeathTrigger.transform.position = new Vector3(-40f, 0f, 80f);
		m.finalBossGo = Object.Instantiate(EnemyPrefabs.Get("TheHermit"), new Vector3(0f, 0f, 75f), Quaternion.Euler(0f, 180f, 0f));
		m.finalBossGo.SetActive(false);
		// The four crystals around the boss hall that feed its shield.
		TheHermit h = m.finalBossGo.GetComponent<TheHermit>();
		h.crystals = new HermitCrystal[4];
		for (int i = 0; i < 4; i++)
		{
			HermitCrystal c = h.crystals[i] = Wiring.Add<HermitCrystal>(null, "HermitCrystal" + i);
			c.transform.position = new Vector3(i < 2 ? -12f : 12f, 0f, i % 2 == 0 ? 68f : 82f);
			c.gameObject.tag = "Destructible";
			c.gameObject.AddComponent<BoxCollider>().enabled = false;
			c.health = 20f;
			c.hermit = h;
			c.hitEffect = LevelKit.Effect("CrystalHit", 1.5f);
			c.centerPos = c.transform;
			c.activateParticle = Wiring.Child(c.gameObject, "activateParticle", false);
			Wiring.Fill(c.gameObject);
		}
		// Two walls in the hall, beside the path: cover from the boss's laser eyes.
		for (int i = 0; i < 2; i++) LevelKit.Wall(m.gameObject, i == 0 ? -5f : 5f, 66f, 3f, 0.5f, 2.5f);
		// Health and armour before the hall; in it, health at its sides and ammo for the energy gun, launcher, MP40 and revolver.
		LevelKit.Health(m.gameObject, -3f, 54f);
		LevelKit.Health(m.gameObject, 3f, 54f);
		LevelKit.Item(m.gameObject, Pickup.PickupType.Armor, 0, 50, "+50 armor", 0f, 56f);
		LevelKit.Health(m.gameObject, -12f, 60.5f);
		LevelKit.Health(m.gameObject, 12f, 60.5f);
		LevelKit.Ammo(m.gameObject, 5, 60, 6f, 62f);
		LevelKit.Ammo(m.gameObject, 5, 60, -6f, 62f);
		LevelKit.Ammo(m.gameObject, 4, 4, 10f, 62f);
		LevelKit.Ammo(m.gameObject, 3, 50, -10f, 62f);
		LevelKit.Ammo(m.gameObject, 0, 24, 5f, 64.5f);
		LevelKit.Ammo(m.gameObject, 0, 24, -5f, 64.5f);
		m.wavesDatabase = new Wave[0];
		LevelKit.Finish(rig, m);
	}
}
