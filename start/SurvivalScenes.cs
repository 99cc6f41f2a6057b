using UnityEngine;

public static class SurvivalScene
{
	public static void Build()
	{
		SurvivalArena.Build(new[] {"DogAi", "MeleeSoldierAi", "ShooterSoldierAi"});
	}
}

public static class SurvivalVillageScene
{
	public static void Build()
	{
		SurvivalArena.Build(new[] {"DogAi", "MeleeSoldierAi", "ShielderMeleeAI"});
	}
}

public static class SurvivalBunkerScene
{
	public static void Build()
	{
		SurvivalArena.Build(new[] {"MeleeSoldierAi", "ShooterSoldierAi", "BruteSoldierAi"});
	}
}

/// <summary>
/// A survival arena: the player at the revive point O, SurvivalManager with spawn points 20 m ahead (+z), fight positions 10 m ahead,
/// the control trigger (number 0) 5 m ahead, 35 pickup places on a grid behind the player seen from pickupsCamera above,
/// and its menus on HUD panels 5 (wave), 6 (start), 7 (pickups). Enemy i costs i + 1 and joins from wave 2i + 1
/// (the first is the cheapest, always allowed, so a budget is always spent).
/// </summary>
public static class SurvivalArena
{
	// The arena's centre: where OnRevive puts the player back.
	static readonly Vector3 O = new Vector3(-19f, 6.3f, -23.8f);

	public static void Build(string[] enemies)
	{
		LevelRig rig = LevelRig.Build();
		SurvivalManager m = LevelKit.Manager<SurvivalManager>(true, new[] {0f}, 0f, 0, 2, "buy", "choose");
		GameObject go = m.gameObject;
		m.checkpointPositions[0].position = O;
		// The arena's floor, at O's height; the drums play from the start, ActivateSurvivalMood choosing their layers by wave.
		GameObject.Find("Ground").transform.position = O + new Vector3(0f, -0.5f, 0f);
		rig.Music.drums.start = true;
		m.spawnPoints = LevelKit.Points(go, "spawn", 3, 20f, 10f, O);
		m.fightPositions = LevelKit.Points(go, "fight", 4, 10f, 10f, O);
		m.progressEnemies = new SurvivalManager.SurvivalEnemyType[enemies.Length];
		m.timedEnemiesPrefabs = new GameObject[enemies.Length];
		for (int i = 0; i < enemies.Length; i++)
		{
			m.timedEnemiesPrefabs[i] = EnemyPrefabs.Get(enemies[i]);
			m.progressEnemies[i] = new SurvivalManager.SurvivalEnemyType {name = enemies[i], prefab = m.timedEnemiesPrefabs[i], priceToSpawn = i + 1, minWaveToStart = 2 * i + 1, maxWaveToEnd = 1000};
		}
		m.wavesAmounts = new float[51];
		for (int i = 1; i <= 50; i++) m.wavesAmounts[i] = 1 + i;
		m.controlTrigger = LevelKit.Trigger(go, 0, O + new Vector3(0f, 0f, 5f), 20f, false);

		// 6: start menu.
		GameObject p = rig.Hud.panels[6].gameObject;
		Button(p, "newProgressButton");
		Button(p, "timedButton");
		m.loadProgressButton = Button(p, "loadProgressButton");
		m.loadSurvivalWaveLabel = Wiring.Label(m.loadProgressButton, "loadSurvivalWaveLabel");
		// 5: between waves.
		p = rig.Hud.panels[5].gameObject;
		m.waveLabel = Wiring.Label(p, "waveLabel");
		m.curEnergyLabel = Wiring.Label(p, "curEnergyLabel");
		string[] buy = {"buyDynamite", "buymp40", "buyGrenadelauncher", "buyEnergyGun"};
		m.weaponsColliders = new Collider[4];
		for (int i = 0; i < 4; i++) m.weaponsColliders[i] = Button(p, buy[i]).GetComponent<Collider>();
		Button(p, "buyCore");
		Button(p, "pickupManageButton");
		Button(p, "nextWaveButton");
		// 4: death, with the timed rank.
		p = rig.Hud.panels[4].gameObject;
		m.standartContinueB = Button(p, "standartContinueB");
		m.reviveB = Button(p, "reviveB", false);
		m.deathTimedCongrats = Wiring.Child(p, "deathTimedCongrats", false);
		m.deathCongratsLabel = Wiring.Label(m.deathTimedCongrats, "deathCongratsLabel");
		m.badgesAlpha = Wiring.Add<TweenAlpha>(m.deathTimedCongrats, "badges");
		m.badgesAlpha.enabled = false;
		m.deathCongratsBadges = new GameObject[8];
		for (int i = 0; i < 8; i++) m.deathCongratsBadges[i] = Wiring.Child(m.badgesAlpha.gameObject, "rank" + (i + 1), false);
		// 7: pickup placement; buttons named by pickup type.
		p = rig.Hud.panels[7].gameObject;
		m.energyLabelPickups = Wiring.Label(p, "energyLabelPickups");
		m.pickupTooltipLabel = Wiring.Label(p, "pickupTooltipLabel");
		Button(p, "exitPickupsButton");
		m.pickupButtonPanel = Wiring.Child(p, "pickupButtonPanel", false);
		m.sellPriceLabel = Wiring.Label(Button(m.pickupButtonPanel, "sellButton"), "sellPriceLabel");
		string[] names = {"Health", "Armor", "Energy", "Ammo", "Slowmo", "Turret", "Barrel"};
		m.pickupsPrices = new[] {10, 10, 15, 10, 20, 40, 5};
		m.pickupsPrefabs = new GameObject[7];
		m.pTolls = new string[7];
		m.pToolsRus = new string[7];
		for (int i = 0; i < 7; i++)
		{
			Button(m.pickupButtonPanel, i.ToString());
			m.pTolls[i] = names[i] + ": " + m.pickupsPrices[i];
			m.pToolsRus[i] = names[i] + " (ru): " + m.pickupsPrices[i];
			GameObject pre = m.pickupsPrefabs[i] = EngineHost.CreatePrefab(i + names[i]);
			pre.AddComponent<AudioSource>();
			GameObject mesh = Wiring.Child(pre, "mesh");
			mesh.AddComponent<MeshRenderer>();
			if (i < 4)
			{
				pre.AddComponent<SphereCollider>().isTrigger = true;
				SurvivalPickup sp = pre.AddComponent<SurvivalPickup>();
				sp.type = new[] {Pickup.PickupType.Health, Pickup.PickupType.Armor, Pickup.PickupType.Energy, Pickup.PickupType.Ammo}[i];
				sp.ammoAmount = new[] {50, 50, 10, 0}[i];
				sp.mesh = mesh;
				sp.message = sp.ruMessage = names[i];
			}
			else if (i == 4)
			{
				pre.AddComponent<SphereCollider>().isTrigger = true;
				SlowmoPickup sl = pre.AddComponent<SlowmoPickup>();
				sl.mesh = mesh;
				sl.message = sl.ruMessage = names[i];
			}
			else if (i == 5)
			{
				SurvivalTurret t = pre.AddComponent<SurvivalTurret>();
				t.rotationPart = mesh.transform;
				t.muzzle = Wiring.Add<ParticleSystem>(mesh, "muzzle");
				t.see = Wiring.Child(mesh, "see").transform;
				t.see.localPosition = new Vector3(0f, 1f, 0f);
			}
			else
			{
				pre.tag = "Destructible";
				pre.AddComponent<BoxCollider>().center = Vector3.up * 0.5f;
				ExplosiveBarrel b = pre.AddComponent<ExplosiveBarrel>();
				// Its explosion hurts what is around it, as dynamite's does.
				b.explosion = LevelKit.Effect("BarrelExplosion", 1.5f);
				vp_Explosion blast = b.explosion.AddComponent<vp_Explosion>();
				blast.Radius = 5f;
				blast.Damage = 60f;
				b.desbris = new[] {Wiring.Child(pre, "debris", false)};
			}
			Wiring.Fill(pre);
		}

		// The places: clicked from pickupsCamera 40 m above the grid, looking down.
		m.pickupsCamera = Wiring.Child(go, "pickupsCamera", false);
		m.pickupsCamera.tag = "MainCamera";
		m.pickupsCamera.AddComponent<Camera>();
		m.pickupsCamera.transform.position = O + new Vector3(0f, 40f, -14f);
		m.pickupsCamera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		m.pickupPlaceParent = Wiring.Child(go, "pickupPlaces", false);
		m.pickupsPlaces = new Transform[35];
		m.pickupRotations = new Transform[35];
		m.pickupsPlaced = new GameObject[35];
		for (int i = 0; i < 35; i++)
		{
			GameObject place = Wiring.Child(m.pickupPlaceParent, "place" + i);
			place.transform.position = O + new Vector3(4f * (i % 7 - 3), 0f, -6f - 4f * (i / 7));
			place.AddComponent<BoxCollider>().size = new Vector3(2f, 3f, 2f);
			place.AddComponent<SurvivalPickupPlace>().number = i;
			Wiring.Child(place, "highlight").AddComponent<MeshRenderer>().enabled = false;
			m.pickupsPlaces[i] = m.pickupRotations[i] = place.transform;
		}
		LevelKit.Finish(rig, m);
	}

	static GameObject Button(GameObject parent, string name, bool active = true)
	{
		GameObject b = Wiring.Child(parent, name, active);
		b.AddComponent<BoxCollider>();
		b.AddComponent<UIButton>();
		return b;
	}
}
