using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene 7, the alien homeworld: a path along +z through scorpion nests (triggers 0-2), four waves (3-6), checkpoint 2 (12), the end (7)
/// and four secrets off the path (8-11).
/// </summary>
public static class Level7Scene
{
	public static void Build()
	{
		LevelRig rig;
		Level7Manager m = AlienKit.Manager<Level7Manager>(out rig, 10, new[] {0f, 45f, 52f, 65f, 75f}, 3, 85f);
		AlienKit.Off(m.allGos, 4, 8, 9);
		m.playerController = rig.Player.GetComponent<vp_FPController>();
		m.playerCameraScript = rig.Player.GetComponentInChildren<vp_FPCamera>();
		m.playerInput = rig.Player.GetComponent<vp_FPInput>();
		m.playerAnimator = rig.Player.gameObject.AddComponent<Animator>();
		m.playerAnimator.enabled = false;
		m.teleportEfect = AlienKit.Effect("TeleportEffect");
		GameObject fly = EnemyPrefabs.Get("InsectFlying"), scorp = EnemyPrefabs.Get("InsectScorpion"), daemon = EnemyPrefabs.Get("AlienDaemon");
		List<BaseEnemy> stage = new List<BaseEnemy>();
		m.scorpions1 = AlienKit.Place<InsectScorpion>(scorp, 2, 12f, stage);
		m.scorpions2 = AlienKit.Place<InsectScorpion>(scorp, 2, 22f, stage);
		m.scorpions3 = AlienKit.Place<InsectScorpion>(scorp, 2, 32f, stage);
		m.scorpions4 = AlienKit.Place<InsectScorpion>(scorp, 3, 62f, stage);
		m.stageEnemies = stage.ToArray();
		m.wavesDatabase = new[] {
			AlienKit.Wave(m, 42f, "EndWave1", new[] {daemon, scorp, daemon}),
			AlienKit.Wave(m, 62f, "EndNearMountainWave", new[] {fly}, 13 + m.scorpions4.Length),
			AlienKit.Wave(m, 72f, "EndWave3", new[] {scorp, daemon, scorp}),
			AlienKit.Wave(m, 82f, "EndLastWave", new[] {daemon, daemon, scorp, daemon}),
		};
		m.lastWaveInsectsSpawn = AlienKit.Points(m.gameObject, "insectSpawn", 3, 90f, 10f);
		m.lastWaveInsectsFightPositions = AlienKit.Points(m.gameObject, "insectFight", 3, 82f, 6f);
		// nests 10, 20, 30; waves 40 (3), 60 (4), 70 (5), 80 (6); checkpoint 2 at 50; the end at 90; secrets beside the path
		AlienKit.Triggers(m, new[] {0, 1, 2, 3, 12, 4, 5, 6, 7}, 10f, 7, 8, 11);
		AlienKit.Finish(rig, m);
	}
}

/// <summary>
/// What the alien levels (7-9) share: the manager with its drops, voice, checkpoints and return point, points, triggers along +z,
/// waves and enemies placed in the scene.
/// </summary>
public static class AlienKit
{
	public static T Manager<T>(out LevelRig rig, int gos, float[] checkpointZ, int clips, float returnZ) where T : LevelManagerBase
	{
		rig = LevelRig.Build();
		T m = new GameObject("LevelManager").AddComponent<T>();
		LevelRig.Arrays(m, "allGos " + gos);
		m.checkpointPositions = new Transform[checkpointZ.Length];
		for (int i = 0; i < checkpointZ.Length; i++) m.checkpointPositions[i] = Points(m.gameObject, "checkpoint" + i, 1, checkpointZ[i], 0f)[0];
		m.returnPosition = Points(m.gameObject, "returnPosition", 1, returnZ, 0f)[0];
		m.voiceSource = m.gameObject.AddComponent<AudioSource>();
		m.levelSoundsSource = Wiring.Add<AudioSource>(m.gameObject, "levelSounds");
		m.levelSounds = new[] {AudioClip.Create("portal", 44100, 1, 44100, false)};
		m.dialogue = new AudioClip[clips];
		for (int i = 0; i < clips; i++) m.dialogue[i] = AudioClip.Create("dialogue" + i, 3 * 44100, 1, 44100, false);
		m.spawnEffect = Effect("SpawnEffect");
		m.energyDrop = Drop("EnergyDrop", Pickup.PickupType.Energy, 0, 1);
		m.healthDrop = Drop("HealthDrop", Pickup.PickupType.Health, 0, 10);
		m.ammoDrop = new GameObject[6];
		int[] amounts = {6, 4, 1, 30, 2, 50};
		for (int i = 0; i < 6; i++) m.ammoDrop[i] = Drop("AmmoDrop" + i, Pickup.PickupType.Ammo, i, amounts[i]);
		return m;
	}

	public static GameObject Effect(string name)
	{
		GameObject go = EngineHost.CreatePrefab(name);
		go.AddComponent<DestroyAfter>().timeD = 1.5f;
		return go;
	}

	static GameObject Drop(string name, Pickup.PickupType type, int weapon, int amount)
	{
		GameObject go = EngineHost.CreatePrefab(name);
		go.AddComponent<SphereCollider>().isTrigger = true;
		go.AddComponent<AudioSource>();
		Pickup p = go.AddComponent<Pickup>();
		p.type = type;
		p.weaponType = (Pickup.WeaponType)weapon;
		p.ammoAmount = amount;
		p.message = name;
		p.mesh = Wiring.Child(go, "mesh");
		return go;
	}

	public static void Off(GameObject[] gos, params int[] which)
	{
		foreach (int i in which) gos[i].SetActive(false);
	}

	/// <summary>
	/// n points under parent across the path (x = -spread .. spread) at z.
	/// </summary>
	public static Transform[] Points(GameObject parent, string name, int n, float z, float spread)
	{
		Transform[] a = new Transform[n];
		for (int i = 0; i < n; i++)
		{
			a[i] = Wiring.Child(parent, name + i).transform;
			a[i].position = new Vector3(n > 1 ? spread * (2f * i / (n - 1) - 1f) : 0f, 0f, z);
		}
		return a;
	}

	/// <summary>
	/// Trigger volumes on the path every `step` metres from `step` on, numbers in walking order; numbers secretFrom..secretTo
	/// (after those) lie 30 m to the side; `end` is the endLevelTrigger.
	/// </summary>
	public static LevelTrigger[] Triggers(LevelManagerBase m, int[] path, float step, int end, int secretFrom, int secretTo)
	{
		List<LevelTrigger> all = new List<LevelTrigger>();
		List<GameObject> secrets = new List<GameObject>();
		for (int i = 0; i < path.Length; i++) all.Add(Trigger(path[i], new Vector3(0f, 0f, step * (i + 1))));
		for (int s = secretFrom; s <= secretTo; s++)
		{
			all.Add(Trigger(s, new Vector3(30f, 0f, step * (s - secretFrom + 1))));
			secrets.Add(all[all.Count - 1].gameObject);
		}
		m.secrets = secrets.ToArray();
		m.endLevelTrigger = all.Find(t => t.number == end).gameObject;
		return all.ToArray();
	}

	public static LevelTrigger Trigger(int number, Vector3 pos, GameObject parent = null)
	{
		LevelTrigger t = Wiring.Add<LevelTrigger>(parent, "LevelTrigger" + number);
		t.number = number;
		t.transform.position = pos;
		BoxCollider c = t.gameObject.AddComponent<BoxCollider>();
		c.isTrigger = true;
		c.size = new Vector3(20f, 4f, 2f);
		return t;
	}

	/// <summary>
	/// A wave spawning `enemies` (only the kinds Wave gives fight positions to, or that need none) in order at random points 10 m ahead of z, fighting around z; one sub-wave of `budget` (default all).
	/// </summary>
	public static Wave Wave(LevelManagerBase m, float z, string end, GameObject[] enemies, int budget = -1)
	{
		Wave w = new Wave();
		w.enemies = enemies;
		w.subWaves = new[] {budget < 0 ? enemies.Length : budget};
		w.spawnPositions = Points(m.gameObject, end + "Spawn", 3, z + 10f, 8f);
		w.fightPositions = Points(m.gameObject, end + "Fight", 4, z + 5f, 10f);
		w.baseSpawnCooldown = 1f;
		w.startDelay = 0.5f;
		w.messageAfterCompleting = end;
		w.currentEnemies = new List<BaseEnemy>();
		w.randomSpawn = true;
		return w;
	}

	/// <summary>
	/// n enemies of the prefab placed across the path at z, inactive until the level wakes them; added to stage.
	/// </summary>
	public static T[] Place<T>(GameObject prefab, int n, float z, List<BaseEnemy> stage, bool active = false) where T : BaseEnemy
	{
		T[] a = new T[n];
		for (int i = 0; i < n; i++)
		{
			a[i] = Object.Instantiate(prefab, new Vector3(n > 1 ? 8f * (2f * i / (n - 1) - 1f) : 0f, 0f, z), Quaternion.identity).GetComponent<T>();
			a[i].gameObject.SetActive(active);
			stage.Add(a[i]);
		}
		return a;
	}

	public static void Finish(LevelRig rig, LevelManagerBase m)
	{
		rig.Player.transform.position = m.checkpointPositions[0].position;
		Wiring.Fill(m.gameObject);
	}
}
