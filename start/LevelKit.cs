using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Utility;

/// <summary>
/// What the scene builders share: the level manager with its drops, voice, dialogue and checkpoints, points, trigger volumes,
/// doors, waves, object arrays and enemies placed from EnemyPrefabs. Levels are laid out along +z from the player's start.
/// </summary>
public static class LevelKit
{
	/// <summary>
	/// The manager on "LevelManager", checkpoint n at (0, 0, checkpointZ[n]), allGos of `gos` active objects (0: none).
	/// alien: the alien levels' kind (smaller drops named by their prefab and left in place once picked, 1.5 s spawn effect).
	/// Every level stands on "Ground", 400 m square, its top at y 0.
	/// </summary>
	public static T Manager<T>(bool alien, float[] checkpointZ, float returnZ, int dialogues, int gos, params string[] sounds) where T : LevelManagerBase
	{
		BoxCollider ground = Wiring.Add<BoxCollider>(null, "Ground");
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
		ground.size = new Vector3(400f, 1f, 400f);
		GameObject go = new GameObject("LevelManager");
		T m = go.AddComponent<T>();
		if (gos > 0) m.allGos = Objects(go, "allGos", gos, true);
		m.checkpointPositions = new Transform[checkpointZ.Length];
		for (int i = 0; i < checkpointZ.Length; i++) m.checkpointPositions[i] = Point(go, "checkpoint" + i, 0f, checkpointZ[i]);
		m.returnPosition = Point(go, "returnPosition", 0f, returnZ);
		m.voiceSource = go.AddComponent<AudioSource>();
		m.levelSoundsSource = Wiring.Add<AudioSource>(go, "levelSounds");
		m.dialogue = new AudioClip[dialogues];
		for (int i = 0; i < dialogues; i++) m.dialogue[i] = AudioClip.Create("dialogue" + i, 3 * 44100, 1, 44100, false);
		m.levelSounds = new AudioClip[sounds.Length];
		for (int i = 0; i < sounds.Length; i++) m.levelSounds[i] = AudioClip.Create(sounds[i], 44100, 1, 44100, false);
		m.spawnEffect = Effect("SpawnEffect", alien ? 1.5f : 2f);
		int[] a = alien ? new[] {1, 10, 6, 4, 1, 30, 2, 50} : new[] {5, 25, 12, 8, 2, 50, 3, 60};
		m.energyDrop = Drop("EnergyDrop", Pickup.PickupType.Energy, 0, a[0], "+" + a[0] + " energy", !alien);
		m.healthDrop = Drop("HealthDrop", Pickup.PickupType.Health, 0, a[1], "+" + a[1] + " health", !alien);
		m.ammoDrop = new GameObject[6];
		for (int i = 0; i < 6; i++) m.ammoDrop[i] = Drop("AmmoDrop" + i, Pickup.PickupType.Ammo, i, a[i + 2], "Ammo", !alien);
		m.secrets = new GameObject[0];
		m.stageEnemies = new BaseEnemy[0];
		// Six runes, all open: the runes page shows rune i's button while entry i is set (InterfaceController.OnRunesPanel).
		m.currentRunesOpen = new[] {true, true, true, true, true, true};
		return m;
	}

	/// <summary>
	/// The cutscene pieces Level1/4/7Manager read: the player's controller, camera, input, a disabled Animator, the teleport effect.
	/// </summary>
	public static void Cutscene(LevelManagerBase m, LevelRig rig, float effectTime)
	{
		Animator an = rig.Player.gameObject.AddComponent<Animator>();
		an.enabled = false;
		Set(m, "playerController", rig.Player.GetComponent<vp_FPController>());
		Set(m, "playerCameraScript", rig.Player.GetComponentInChildren<vp_FPCamera>());
		Set(m, "playerInput", rig.Player.GetComponent<vp_FPInput>());
		Set(m, "playerAnimator", an);
		Set(m, "teleportEfect", Effect("TeleportEffect", effectTime));
	}

	static void Set(object o, string field, object value)
	{
		o.GetType().GetField(field).SetValue(o, value);
	}

	/// <summary>
	/// Puts the player on checkpoint 0 and fills the manager.
	/// </summary>
	public static void Finish(LevelRig rig, LevelManagerBase m)
	{
		rig.Player.transform.position = m.checkpointPositions[0].position;
		Wiring.Fill(m.gameObject);
	}

	/// <summary>
	/// An effect prefab that destroys itself after `time` s.
	/// </summary>
	public static GameObject Effect(string name, float time)
	{
		GameObject go = EngineHost.CreatePrefab(name);
		go.AddComponent<DestroyAfter>().timeD = time;
		return go;
	}

	/// <summary>
	/// A pickup prefab showing message when picked up.
	/// </summary>
	public static GameObject Drop(string name, Pickup.PickupType type, int weapon, int amount, string message, bool destroyOnPick)
	{
		return Make(EngineHost.CreatePrefab(name), 0.5f, type, weapon, amount, message, destroyOnPick).gameObject;
	}

	/// <summary>
	/// A level's own pickup at (x, y + 1, z), 1.5 m round, left in place (hidden) once picked up.
	/// </summary>
	public static void Item(GameObject parent, Pickup.PickupType type, int weapon, int amount, string message, float x, float z, float y = 0f)
	{
		GameObject go = Wiring.Child(parent, type + "Pickup");
		go.transform.position = new Vector3(x, y + 1f, z);
		Make(go, 1.5f, type, weapon, amount, message, false);
	}

	static Pickup Make(GameObject go, float r, Pickup.PickupType type, int weapon, int amount, string message, bool destroyOnPick)
	{
		Take(go, r);
		Pickup p = go.AddComponent<Pickup>();
		p.type = type;
		p.weaponType = (Pickup.WeaponType)weapon;
		p.ammoAmount = amount;
		p.mesh = Wiring.Child(go, "mesh");
		p.message = p.ruMessage = message;
		p.destroyOnPick = destroyOnPick;
		return p;
	}

	/// <summary>
	/// What a pickup is picked up by: a trigger sphere of radius r (on the Ignore Raycast layer, as a trigger volume), and its sound's source.
	/// </summary>
	static void Take(GameObject go, float r)
	{
		go.layer = 2;
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.isTrigger = true;
		c.radius = r;
		go.AddComponent<AudioSource>();
	}

	/// <summary>
	/// Ammo for the weapon in slot at (x, y + 1, z).
	/// </summary>
	public static void Ammo(GameObject parent, int slot, int amount, float x, float z, float y = 0f)
	{
		Item(parent, Pickup.PickupType.Ammo, slot, amount, "Ammo", x, z, y);
	}

	/// <summary>
	/// A health pack (+50) at (x, y + 1, z).
	/// </summary>
	public static void Health(GameObject parent, float x, float z, float y = 0f)
	{
		Item(parent, Pickup.PickupType.Health, 0, 50, "+50 health", x, z, y);
	}

	/// <summary>
	/// An energy core (one stats-menu upgrade) at each of m's secrets.
	/// </summary>
	public static void Cores(LevelManagerBase m)
	{
		foreach (GameObject s in m.secrets)
			Item(m.gameObject, Pickup.PickupType.EnergyCore, 0, 1, "Energy core", s.transform.position.x, s.transform.position.z, s.transform.position.y - 1f);
	}

	/// <summary>
	/// A slow-motion pickup at (x, y + 1, z), gone once picked up.
	/// </summary>
	public static void Slowmo(GameObject parent, float x, float z, float y = 0f)
	{
		GameObject go = Wiring.Child(parent, "SlowmoPickup");
		go.transform.position = new Vector3(x, y + 1f, z);
		Take(go, 1.5f);
		SlowmoPickup s = go.AddComponent<SlowmoPickup>();
		s.mesh = Wiring.Child(go, "mesh");
		s.message = s.ruMessage = "Slow motion";
		s.isDeactivating = true;
	}

	/// <summary>
	/// A solid wall, `height` m high, width by depth, standing at (x, z) on the ground (or at height y).
	/// </summary>
	public static void Wall(GameObject parent, float x, float z, float width, float depth, float height = 4f, float y = 0f)
	{
		BoxCollider c = Wiring.Add<BoxCollider>(parent, "Wall");
		c.transform.position = new Vector3(x, y + height / 2f, z);
		c.size = new Vector3(width, height, depth);
	}

	/// <summary>
	/// A tornado (a 2 m trigger) going to and fro along the path between z0 and z1.
	/// </summary>
	public static void Tornado(GameObject parent, float z0, float z1)
	{
		GameObject go = Volume(parent, "Tornado", new Vector3(0f, 1f, z0), 2f, 2f, 2f);
		go.AddComponent<Tornado>().patrolPositions = new[] {Point(parent, "tornadoFrom", 0f, z0), Point(parent, "tornadoTo", 0f, z1)};
	}

	public static Transform Point(GameObject parent, string name, float x, float z)
	{
		Transform t = Wiring.Child(parent, name).transform;
		t.position = new Vector3(x, 0f, z);
		return t;
	}

	/// <summary>
	/// n points across the path (x = -spread .. spread) at z, moved by offset.
	/// </summary>
	public static Transform[] Points(GameObject parent, string name, int n, float z, float spread, Vector3 offset = default(Vector3))
	{
		Transform[] a = new Transform[n];
		for (int i = 0; i < n; i++)
		{
			a[i] = Point(parent, name + i, Across(i, n, spread), z);
			a[i].position += offset;
		}
		return a;
	}

	static float Across(int i, int n, float spread)
	{
		return n > 1 ? spread * (2f * i / (n - 1) - 1f) : 0f;
	}

	/// <summary>
	/// A trigger box (4 m high, 2 m deep unless given) at pos, without a script; on the Ignore Raycast layer, so that the enemies'
	/// sight lines (their fight positions' rays) pass through it.
	/// </summary>
	public static GameObject Volume(GameObject parent, string name, Vector3 pos, float width = 8f, float height = 4f, float depth = 2f)
	{
		GameObject go = Wiring.Child(parent, name);
		go.layer = 2;
		go.transform.position = pos;
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.isTrigger = true;
		c.size = new Vector3(width, height, depth);
		return go;
	}

	/// <summary>
	/// A trigger volume across the path with LevelTrigger number n.
	/// </summary>
	public static GameObject Trigger(GameObject parent, int n, Vector3 pos, float width = 8f, bool active = true)
	{
		GameObject go = Volume(parent, "Trigger" + n, pos, width);
		go.AddComponent<LevelTrigger>().number = n;
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Walls across the way at height y along z (x -half..half), open 4 m at each door's x (ascending).
	/// </summary>
	public static void Beside(GameObject parent, float y, float z, float half, params float[] doorX)
	{
		float from = -half;
		foreach (float x in doorX)
		{
			Wall(parent, (from + x - 2f) / 2f, z, x - 2f - from, 0.4f, 4f, y);
			from = x + 2f;
		}
		Wall(parent, (from + half) / 2f, z, half - from, 0.4f, 4f, y);
	}

	/// <summary>
	/// The triggers (those of t that exist) added to m.allGos after its own objects, so that a checkpoint keeps those entered before it off.
	/// </summary>
	public static void Keep(LevelManagerBase m, params GameObject[] t)
	{
		List<GameObject> all = new List<GameObject>(m.allGos);
		foreach (GameObject g in t) if (g) all.Add(g);
		m.allGos = all.ToArray();
	}

	/// <summary>
	/// The triggers by number (an array of count) under m: path[i] at (0, y, first + step·i), secret s at (side, y, secretStep·(s - secretBase)),
	/// `width` m wide; those in `off` start inactive. Sets m.secrets.
	/// </summary>
	public static GameObject[] Triggers(LevelManagerBase m, int count, int[] path, int[] secrets, float first = 5f, float step = 5f, int[] off = null,
		float side = 20f, float secretStep = 5f, int secretBase = 0, float width = 8f, float y = 1f)
	{
		GameObject[] t = new GameObject[count];
		for (int i = 0; i < path.Length; i++)
			t[path[i]] = Trigger(m.gameObject, path[i], new Vector3(0f, y, first + step * i), width, off == null || System.Array.IndexOf(off, path[i]) < 0);
		m.secrets = new GameObject[secrets.Length];
		for (int i = 0; i < secrets.Length; i++) m.secrets[i] = t[secrets[i]] = Trigger(m.gameObject, secrets[i], new Vector3(side, y, secretStep * (secrets[i] - secretBase)), width);
		return t;
	}

	/// <summary>
	/// A door: trigger volume, animator, occlusion portal and sound (Door reads the portal from its own object), and a solid leaf across
	/// the path that blocks while the door is closed.
	/// </summary>
	public static Door Door(GameObject parent, string name, float x, float z)
	{
		GameObject go = Volume(parent, name, new Vector3(x, 1f, z), 4f, 4f, 4f);
		go.AddComponent<OcclusionPortal>();
		Door d = go.AddComponent<Door>();
		d.anim = go.AddComponent<Animator>();
		d._audio = go.AddComponent<AudioSource>();
		d.doorGo = Wiring.Child(go, "doorModel");
		d.doorGo.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 0.2f);
		d.doorGo.AddComponent<DoorLeaf>().door = d;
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

	public static void Off(GameObject[] gos, params int[] which)
	{
		foreach (int i in which) gos[i].SetActive(false);
	}

	public static GameObject[] Prefabs(params string[] enemies)
	{
		GameObject[] a = new GameObject[enemies.Length];
		for (int i = 0; i < a.Length; i++) a[i] = EnemyPrefabs.Get(enemies[i]);
		return a;
	}

	/// <summary>
	/// A wave reported to msg, one sub-wave of `budget` (default all). In a row: enemy i spawns 10 + 2i m to the side of z, all fight
	/// at (6, z); else they spawn at random among 3 points 10 m ahead (x -8..8) and fight at 4 points 5 m ahead (x -10..10).
	/// </summary>
	public static Wave Wave(GameObject parent, float z, string msg, GameObject[] enemies, bool row = true, float cooldown = 1.5f, int budget = -1)
	{
		Wave w = new Wave();
		w.enemies = enemies;
		w.subWaves = new[] {budget < 0 ? enemies.Length : budget};
		if (row)
		{
			w.spawnPositions = new Transform[enemies.Length];
			for (int i = 0; i < enemies.Length; i++) w.spawnPositions[i] = Point(parent, msg + "Spawn" + i, 10f + 2f * i, z);
			w.fightPositions = new[] {Point(parent, msg + "Fight", 6f, z)};
		}
		else
		{
			w.spawnPositions = Points(parent, msg + "Spawn", 3, z + 10f, 8f);
			w.fightPositions = Points(parent, msg + "Fight", 4, z + 5f, 10f);
		}
		w.baseSpawnCooldown = cooldown;
		w.startDelay = 0.5f;
		w.messageAfterCompleting = msg;
		w.currentEnemies = new List<BaseEnemy>();
		w.randomSpawn = !row;
		return w;
	}

	/// <summary>
	/// Row waves of two of one enemy each, at z[i], reported to msgs[i].
	/// </summary>
	public static Wave[] Waves(GameObject parent, string enemy, float[] z, params string[] msgs)
	{
		Wave[] w = new Wave[msgs.Length];
		for (int i = 0; i < w.Length; i++) w[i] = Wave(parent, z[i], msgs[i], Prefabs(enemy, enemy));
		return w;
	}

	/// <summary>
	/// An enemy placed in the scene from its prefab at (x, y, z), its script disabled when asleep is set.
	/// </summary>
	public static BaseEnemy Enemy(string prefab, float x, float z, bool asleep = false, float y = 0f)
	{
		GameObject go = (GameObject)Object.Instantiate(EnemyPrefabs.Get(prefab), new Vector3(x, y, z), Quaternion.identity);
		BaseEnemy e = go.GetComponent<BaseEnemy>();
		e.enabled = !asleep;
		return e;
	}

	/// <summary>
	/// n enemies placed across the path (x -8..8) at z, inactive until the level wakes them; added to stage.
	/// </summary>
	public static T[] Place<T>(string prefab, int n, float z, List<BaseEnemy> stage) where T : BaseEnemy
	{
		T[] a = new T[n];
		for (int i = 0; i < n; i++)
		{
			a[i] = (T)Enemy(prefab, Across(i, n, 8f), z);
			a[i].gameObject.SetActive(false);
			stage.Add(a[i]);
		}
		return a;
	}

	/// <summary>
	/// A rumble level: checkpoint n at z 5n, path triggers from z 5 on (the last is the end), secrets at x 20 from z 0,
	/// allGos of `gos` active objects, then the triggers; t gets the triggers by number.
	/// </summary>
	public static T Rumble<T>(int checkpoints, int[] path, int[] secrets, int gos, out GameObject[] t) where T : LevelManagerBase
	{
		LevelRig.Build();
		float[] cp = new float[checkpoints];
		for (int i = 0; i < checkpoints; i++) cp[i] = 5f * i;
		T m = Manager<T>(false, cp, 5f * path.Length + 2f, 0, 0, "levelSound0");
		t = Triggers(m, 16, path, secrets, secretBase: secrets[0]);
		m.endLevelTrigger = t[path[path.Length - 1]];
		m.allGos = Objects(m.gameObject, "allGos", gos, true);
		Keep(m, t);
		return m;
	}

	/// <summary>
	/// n rocks (trigger collider, Rigidbody without gravity) on a ring turning round (0, 3, z).
	/// </summary>
	public static GameObject[] Ring(GameObject parent, string name, float z, int n)
	{
		GameObject ring = Wiring.Child(parent, name);
		ring.transform.position = new Vector3(0f, 3f, z);
		ring.AddComponent<AutoMoveAndRotate>().rotateDegreesPerSecond.value = new Vector3(0f, 30f, 0f);
		GameObject[] rocks = Objects(ring, name + "Rock", n, true);
		foreach (GameObject r in rocks)
		{
			r.AddComponent<BoxCollider>().isTrigger = true;
			r.AddComponent<Rigidbody>().useGravity = false;
		}
		return rocks;
	}

	/// <summary>
	/// Rumble energy points: point i's particles are allGos[first + i]; its rocks and branches turn on a ring at z[i].
	/// </summary>
	public static void EnergyPoints(LevelManagerBase m, int first, float[] z)
	{
		GameObject[] points = new GameObject[z.Length], branches = new GameObject[z.Length];
		for (int i = 0; i < z.Length; i++)
		{
			points[i] = m.allGos[first + i];
			points[i].transform.position = new Vector3(0f, 1f, z[i]);
			GameObject[] rocks = Ring(m.gameObject, "point" + (i + 1), z[i], 3);
			Set(m, "point" + (i + 1) + "Rocks", rocks);
			branches[i] = Wiring.Child(rocks[0].transform.parent.gameObject, "branches");
		}
		Set(m, "pointsParticles", points);
		Set(m, "branchesParticles", branches);
	}
}

/// <summary>
/// A door's leaf: solid while its Door is closed, swung out of the way while it is open.
/// </summary>
public class DoorLeaf : MonoBehaviour
{
	public Door door;

	void Update()
	{
		GetComponent<Collider>().enabled = !door.isOpen;
	}
}
