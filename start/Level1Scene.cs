using UnityEngine;

/// <summary>
/// Pieces the level scenes 1-3 share: the manager with its drops, voice and checkpoints, triggers, waves, doors.
/// Levels are laid out along +z from the player's start at the origin; the player walks 5 m a second.
/// </summary>
public static class LevelKit13
{
	/// <summary>
	/// The manager on "LevelManager", checkpoint n at (0, 0, cpZ[n]), the return position 3 m before endZ.
	/// </summary>
	public static T Manager<T>(float[] cpZ, float endZ, int dialogues, int sounds) where T : LevelManagerBase
	{
		GameObject ground = new GameObject("Ground");
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
		ground.AddComponent<BoxCollider>().size = new Vector3(400f, 1f, 400f);
		GameObject go = new GameObject("LevelManager");
		T m = go.AddComponent<T>();
		m.checkpointPositions = new Transform[cpZ.Length];
		for (int i = 0; i < cpZ.Length; i++) m.checkpointPositions[i] = Point(go, "checkpoint" + i, 0f, cpZ[i]);
		m.returnPosition = Point(go, "returnPosition", 0f, endZ - 3f);
		m.voiceSource = go.AddComponent<AudioSource>();
		m.levelSoundsSource = Wiring.Add<AudioSource>(go, "levelSounds");
		m.dialogue = new AudioClip[dialogues];
		for (int i = 0; i < dialogues; i++) m.dialogue[i] = AudioClip.Create("dialogue" + i, 3 * 44100, 1, 44100, false);
		m.levelSounds = new AudioClip[sounds];
		for (int i = 0; i < sounds; i++) m.levelSounds[i] = AudioClip.Create("levelSound" + i, 44100, 1, 44100, false);
		m.spawnEffect = EngineHost.CreatePrefab("SpawnEffect");
		m.spawnEffect.AddComponent<DestroyAfter>().timeD = 2f;
		m.energyDrop = Drop("EnergyDrop", Pickup.PickupType.Energy, 0, 5, "+5 energy");
		m.healthDrop = Drop("HealthDrop", Pickup.PickupType.Health, 0, 25, "+25 health");
		int[] ammo = {12, 8, 2, 50, 3, 60};
		m.ammoDrop = new GameObject[6];
		for (int i = 0; i < 6; i++) m.ammoDrop[i] = Drop("AmmoDrop" + i, Pickup.PickupType.Ammo, i, ammo[i], "Ammo");
		m.secrets = new GameObject[0];
		m.stageEnemies = new BaseEnemy[0];
		return m;
	}

	public static GameObject Drop(string name, Pickup.PickupType type, int weapon, int amount, string message)
	{
		GameObject go = EngineHost.CreatePrefab(name);
		go.AddComponent<SphereCollider>().isTrigger = true;
		go.AddComponent<AudioSource>();
		Pickup p = go.AddComponent<Pickup>();
		p.type = type;
		p.weaponType = (Pickup.WeaponType)weapon;
		p.ammoAmount = amount;
		p.mesh = Wiring.Child(go, "mesh");
		p.message = p.ruMessage = message;
		p.destroyOnPick = true;
		return go;
	}

	public static Transform Point(GameObject parent, string name, float x, float z)
	{
		Transform t = Wiring.Child(parent, name).transform;
		t.position = new Vector3(x, 0f, z);
		return t;
	}

	/// <summary>
	/// A trigger volume across the path (8 m wide, 2 m deep) at (x, 0, z) with the given number.
	/// </summary>
	public static GameObject Trigger(GameObject parent, int n, float x, float z, bool active = true)
	{
		GameObject go = Wiring.Child(parent, "Trigger" + n);
		go.transform.position = new Vector3(x, 1f, z);
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.isTrigger = true;
		c.size = new Vector3(8f, 4f, 2f);
		go.AddComponent<LevelTrigger>().number = n;
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// A wave of n enemies (one sub-wave) spawned 10 m to the side of z, reported to msg.
	/// </summary>
	public static Wave Wave(GameObject parent, string[] enemies, float z, string msg)
	{
		Wave w = new Wave();
		w.enemies = new GameObject[enemies.Length];
		w.spawnPositions = new Transform[enemies.Length];
		for (int i = 0; i < enemies.Length; i++)
		{
			w.enemies[i] = EnemyPrefabs.Get(enemies[i]);
			w.spawnPositions[i] = Point(parent, "spawn" + z + "_" + i, 10f + 2f * i, z);
		}
		w.fightPositions = new[] {Point(parent, "fight" + z, 6f, z)};
		w.subWaves = new[] {enemies.Length};
		w.baseSpawnCooldown = 1.5f;
		w.startDelay = 0.5f;
		w.messageAfterCompleting = msg;
		w.currentEnemies = new System.Collections.Generic.List<BaseEnemy>();
		return w;
	}

	/// <summary>
	/// An enemy placed in the scene from its prefab, its script disabled when asleep is set.
	/// </summary>
	public static BaseEnemy Enemy(string prefab, float x, float z, bool asleep = false)
	{
		GameObject go = (GameObject)Object.Instantiate(EnemyPrefabs.Get(prefab), new Vector3(x, 0f, z), Quaternion.identity);
		BaseEnemy e = go.GetComponent<BaseEnemy>();
		e.enabled = !asleep;
		return e;
	}

	/// <summary>
	/// A door: trigger volume, animator, occlusion portal and sound (Door reads the portal from its own object).
	/// </summary>
	public static Door Door(GameObject parent, string name, float x, float z)
	{
		GameObject go = Wiring.Child(parent, name);
		go.transform.position = new Vector3(x, 1f, z);
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.isTrigger = true;
		c.size = new Vector3(4f, 4f, 4f);
		go.AddComponent<OcclusionPortal>();
		Door d = go.AddComponent<Door>();
		d.anim = go.AddComponent<Animator>();
		d._audio = go.AddComponent<AudioSource>();
		d.doorGo = Wiring.Child(go, "doorModel");
		d.comparisonSpace = 2;
		d.closedMessage = "The door is locked";
		return d;
	}

	public static GameObject[] Objects(GameObject parent, string name, int n, bool active)
	{
		GameObject[] a = new GameObject[n];
		for (int i = 0; i < n; i++) a[i] = Wiring.Child(parent, name + i, active);
		return a;
	}
}

/// <summary>
/// Scene 1: the arrival. Temple start (intro cutscene), wave 0, checkpoint 1, the melee pack and wave 1, wave 2,
/// checkpoint 2, the calm zone and the end; secrets off the path at x = 20.
/// </summary>
public static class Level1Scene
{
	public static void Build()
	{
		LevelRig rig = LevelRig.Build();
		Animator an = rig.Player.gameObject.AddComponent<Animator>();
		an.enabled = false;
		Level1Manager m = LevelKit13.Manager<Level1Manager>(new[] {0f, 16f, 31f}, 45f, 11, 0);
		GameObject go = m.gameObject;
		m.playerController = rig.Player.GetComponent<vp_FPController>();
		m.playerCameraScript = rig.Player.GetComponentInChildren<vp_FPCamera>();
		m.playerInput = rig.Player.GetComponent<vp_FPInput>();
		m.playerAnimator = an;
		m.teleportEfect = EngineHost.CreatePrefab("TeleportEffect");
		m.teleportEfect.AddComponent<DestroyAfter>().timeD = 3f;
		// Path order: tip 10, wave 0, checkpoint 6, pack + wave 1, wave 2, checkpoint 7, calm 12, energy tip 11, end 8.
		int[] path = {10, 0, 6, 1, 2, 7, 12, 11, 8};
		GameObject[] t = new GameObject[13];
		for (int i = 0; i < path.Length; i++) t[path[i]] = LevelKit13.Trigger(go, path[i], 0f, 5f + 5f * i);
		foreach (int s in new[] {3, 4, 5, 9}) t[s] = LevelKit13.Trigger(go, s, 20f, 5f * s);
		m.secrets = new[] {t[3], t[4], t[5], t[9]};
		m.endLevelTrigger = t[8];
		m.allGos = t;
		m.pack2Melees = new[] {LevelKit13.Enemy("MeleeSoldierAi", 12f, 22f), LevelKit13.Enemy("MeleeSoldierAi", 14f, 22f)};
		m.stageEnemies = m.pack2Melees;
		m.wavesDatabase = new[] {
			LevelKit13.Wave(go, new[] {"MeleeSoldierAi", "MeleeSoldierAi"}, 10f, "EndWave1"),
			LevelKit13.Wave(go, new[] {"MeleeSoldierAi", "DogAi"}, 20f, "EndWave2"),
			LevelKit13.Wave(go, new[] {"ShooterSoldierAi", "MeleeSoldierAi"}, 25f, "EndWave3"),
		};
		Wiring.Fill(go);
	}
}
