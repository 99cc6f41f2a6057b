using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.Utility;

/// <summary>
/// Prefabs of the game's enemies and bosses made of their real classes: the script with an Animator, a NavMeshAgent
/// and an AudioSource on the root, Bodyparts on child colliders tagged "Enemy", and what each class reads.
/// Built once per loaded scene.
/// </summary>
public static class EnemyPrefabs
{
	static readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();
	// A scene object: gone (fake null) once another scene loads, which empties the cache.
	static GameObject sceneMark;

	// Classes moved by their transform, without an agent.
	const string NoAgent = " AlienEye InsectFlying NaziDrone NaziRider ";
	// Bosses: no head to shoot off.
	const string Bosses = " ElementalBoss HitlerBoss DemonBoss TheHermit ";

	public static GameObject Get(string className)
	{
		if (!sceneMark)
		{
			cache.Clear();
			sceneMark = new GameObject("EnemyPrefabsScene");
		}
		GameObject p;
		if (!cache.TryGetValue(className, out p) || !p)
			cache[className] = p = className == "NaziRider" ? Rider() : Build(className);
		return p;
	}

	/// <summary>
	/// Sets number, bool and string fields of o from a table "field value field value ...".
	/// </summary>
	public static void Set(object o, string table)
	{
		string[] w = table.Split(' ');
		for (int i = 0; i < w.Length; i += 2)
		{
			FieldInfo f = o.GetType().GetField(w[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			f.SetValue(o, Convert.ChangeType(w[i + 1], f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
		}
	}

	static GameObject Child(GameObject parent, string name, float x, float y, float z, bool active = true)
	{
		GameObject go = Wiring.Child(parent, name, active);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// A child with a box collider (a trigger unless solid) and a kinematic Rigidbody.
	/// </summary>
	static Collider Box(GameObject parent, string name, float y, float size, bool trigger = true, float z = 0f)
	{
		BoxCollider c = Child(parent, name, 0f, y, z).AddComponent<BoxCollider>();
		c.size = Vector3.one * size;
		c.isTrigger = trigger;
		c.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		return c;
	}

	/// <summary>
	/// A weapon held by owner: a trigger collider, off until the swing, hurting the player through SpearCollider.
	/// </summary>
	static Collider Weapon(BaseEnemy owner, string name, float damage)
	{
		BoxCollider c = (BoxCollider)Box(owner.gameObject, name, 1.2f, 1f, true, 1.4f);
		c.size = new Vector3(0.6f, 1f, 2.4f);
		c.enabled = false;
		c.gameObject.AddComponent<MeshRenderer>();
		SpearCollider s = c.gameObject.AddComponent<SpearCollider>();
		s.parent = owner;
		s.damage = damage;
		return c;
	}

	/// <summary>
	/// A shot prefab: T flying forward, a small trigger sphere and a Rigidbody without gravity.
	/// </summary>
	public static T Shot<T>(string name) where T : Component
	{
		GameObject go = EngineHost.CreatePrefab(name);
		// Ignore Raycast: the player's shots pass through enemy shots, but blast the bosses' homing spheres and skulls.
		go.layer = typeof(T) == typeof(BossHomingEnergy) ? 0 : 2;
		go.AddComponent<SphereCollider>().isTrigger = true;
		Rigidbody rb = go.AddComponent<Rigidbody>();
		rb.useGravity = false;
		rb.isKinematic = true;
		GameObject fx = EngineHost.CreatePrefab(name + "Effect");
		fx.AddComponent<DestroyAfter>().timeD = 2f;
		T t = go.AddComponent<T>();
		Projectile p = t as Projectile;
		if (p)
		{
			p.flySpeed = 18f;
			p.damage = 6f;
			p.lifeTime = 400;
			p.effect = fx;
			p.trail = Wiring.Child(go, "Trail");
		}
		if (t is SimpleProjectile sp) sp.explosion = fx;
		if (t is HermitFireball hf)
		{
			hf.flySpeed = 12f;
			hf.effect = fx;
			// Its burst is a fire area (3 m round) that burns the player standing in it.
			fx.layer = 2;
			SphereCollider fire = fx.AddComponent<SphereCollider>();
			fire.isTrigger = true;
			fire.radius = 1.5f;
			fx.AddComponent<HitlerFloorFire>();
		}
		if (t is BossHomingEnergy be) be.explosion = fx;
		Wiring.Fill(go);
		return t;
	}

	static ShooterSoldierAi.RangedAttack Volley(GameObject root, string anim, int n, float cooldown)
	{
		return new ShooterSoldierAi.RangedAttack { name = anim, animationName = anim, projectile = Shot<Projectile>("EnemyShot").gameObject, spawnPoint = Child(root, "SpawnPoint" + anim, 0.3f, 1.5f, 0.8f).transform,
			preAnim = 0.5f, postAnim = 0.5f, attackCooldown = cooldown, cooldownBetweenProjectiles = 0.25f, projectileAmount = n, BreaksWithDamage = true, accuracy = 2f };
	}

	static MeleeSoldierAi.MeleeAttack Melee(string trigger, float range, float min, float cooldown, float lunge)
	{
		return new MeleeSoldierAi.MeleeAttack { name = trigger, animationTrigger = trigger, preAttackTime = 0.4f, weaponActivationTime = 0.4f, postAttackTime = 0.5f,
			attackRange = range, minRange = min, attackCooldown = cooldown, movementRange = lunge, moveExitTime = 0.6f, moveSpeed = lunge * 2f };
	}

	static GameObject Build(string cls)
	{
		GameObject root = EngineHost.CreatePrefab(cls);
		BaseEnemy e = (BaseEnemy)root.AddComponent(typeof(BaseEnemy).Assembly.GetType(cls));
		root.AddComponent<Animator>();
		if (!NoAgent.Contains(" " + cls + " "))
		{
			// DogAi, BruteSoldierAi and BullAi already have theirs from [RequireComponent].
			NavMeshAgent a = root.GetComponent<NavMeshAgent>();
			if (a == null) a = root.AddComponent<NavMeshAgent>();
			a.speed = 4f;
			a.stoppingDistance = 1f;
		}
		AudioSource audio = root.AddComponent<AudioSource>();
		FieldInfo af = e.GetType().GetField("audioSource");
		if (af != null) af.SetValue(e, audio);

		// The standard body: limb type, height, size, limb health (a head can be shot off, a boss's cannot).
		List<Rigidbody> rbs = new List<Rigidbody>();
		List<Bodypart> parts = new List<Bodypart>();
		string[] w = "head 1.7 0.3 30 upperBody 1.2 0.6 0 lowerBody 0.8 0.4 0 leg 0.4 0.4 40".Split(' ');
		for (int i = 0; i < w.Length; i += 4)
		{
			Collider c = Box(root, w[i], float.Parse(w[i + 1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(w[i + 2], System.Globalization.CultureInfo.InvariantCulture), false);
			c.tag = "Enemy";
			Bodypart b = c.gameObject.AddComponent<Bodypart>();
			b.baseEnemy = e;
			b.limbType = (BaseEnemy.LimbType)Enum.Parse(typeof(BaseEnemy.LimbType), w[i]);
			b.currentHealth = float.Parse(w[i + 3]);
			if (b.currentHealth > 0)
			{
				b.decapitationPart = Child(root, w[i] + "Gib", 0f, c.transform.localPosition.y, 0f, false);
				b.decapitationPart.AddComponent<Rigidbody>();
				parts.Add(b);
				if (b.limbType == BaseEnemy.LimbType.head && Bosses.Contains(" " + cls + " ")) b.currentHealth = 0f;
			}
			rbs.Add(c.GetComponent<Rigidbody>());
		}
		e.allBodyparts = rbs.ToArray();
		e.bodyRenderer = Child(root, "Body", 0f, 1f, 0f).AddComponent<MeshRenderer>();
		e.health = 100f;
		e.attackCooldown = 2f;
		e.dropKoefficent = 1f;

		Extras(cls, e, root, parts);

		// Every sound list gets two clips (the code picks Random.Range(0, Length)).
		foreach (FieldInfo f in e.GetType().GetFields())
		{
			if (f.FieldType == typeof(AudioClip[]) && ((AudioClip[])f.GetValue(e) ?? new AudioClip[0]).Length == 0)
				f.SetValue(e, new[] {AudioClip.Create(f.Name + "0", 44100, 1, 44100, false), AudioClip.Create(f.Name + "1", 44100, 1, 44100, false)});
		}
		Wiring.Fill(root);
		return root;
	}

	/// <summary>
	/// A shield (ShieldCollider telling its wielder when it breaks) with two inactive debris pieces.
	/// </summary>
	static GameObject Shield(BaseEnemy e)
	{
		// A trigger, so that it does not hide the player from its wielder (CanSeePlayer looks past triggers); untagged, as "Enemy" marks body parts.
		Collider c = Box(e.gameObject, "Shield", 1.2f, 0.8f, true, 0.6f);
		ShieldCollider s = c.gameObject.AddComponent<ShieldCollider>();
		s.wielder = e;
		s.health = 30f;
		s.debris = Pieces(c.gameObject, 2);
		return c.gameObject;
	}

	static GameObject[] Pieces(GameObject root, int n)
	{
		GameObject[] a = new GameObject[n];
		for (int i = 0; i < n; i++) (a[i] = Child(root, "Part" + i, 0f, 1f, 0f, false)).AddComponent<Rigidbody>();
		return a;
	}

	static void Put(object o, string field, object v)
	{
		o.GetType().GetField(field).SetValue(o, v);
	}

	/// <summary>
	/// The class's own parts and gameplay values (health, speeds, timings after the code's comments and the design notes).
	/// </summary>
	static void Extras(string cls, BaseEnemy e, GameObject root, List<Bodypart> parts)
	{
		Transform spawn = Child(root, "SpawnPoint", 0f, 1.5f, 0.8f).transform;
		Collider rootCol = null;
		switch (cls)
		{
		case "DogAi":
			Set(e, "health 50 dropKoefficent 0.7 attackPreAnim 0.3 attackPostAnim 0.4 damage 8 attackRange 2.5 standartSpeed 6");
			((DogAi)e).bitePoint = Child(root, "BitePoint", 0f, 0.6f, 0.9f).transform;
			break;
		case "BruteSoldierAi":
			Set(e, "health 300 dropKoefficent 2 attackPreAnim 0.5 attackPostAnim 0.7 damage 20 attackRange 3 standartSpeed 4");
			((BruteSoldierAi)e).bitePoint = Child(root, "BitePoint", 0f, 1.2f, 1.2f).transform;
			break;
		case "BullAi":
			Set(e, "health 250 dropKoefficent 2 damage 25 chargeSpeed 14 standartSpeed 5");
			Collider charge = Box(root, "ChargeCollider", 1.2f, 1.4f, true, 1f);
			charge.enabled = false;
			charge.gameObject.AddComponent<BullCollisionTrigger>().bull = (BullAi)e;
			((BullAi)e).chargeCollider = charge;
			break;
		case "MeleeSoldierAi":
		case "AssassinAI":
		case "AlienSpider":
			Set(e, "health 100 standartSpeed 5");
			Put(e, "meleeAttacks", new[] {Melee("Attack1", 2.5f, 0f, 2f, 0f), Melee("Attack2", 5f, 2.5f, 5f, 3f)});
			Put(e, "spear", Weapon(e, "Spear", 8f).transform);
			Put(e, "spear2", Weapon(e, "Spear2", 8f).transform);
			if (e is AlienSpider sp)
			{
				// The laser, off until it fires, in front of the head so that its ray starts outside the body.
				sp.laserGo = Child(root, "Laser", 0f, 1.5f, 0.8f, false);
				sp.laserRenderer = sp.laserGo.AddComponent<LineRenderer>();
				sp.laserMuzzle = sp.laserGo.AddComponent<ParticleSystem>();
				sp.laserImpactGo = Child(sp.laserGo, "LaserImpact", 0f, 0f, 0f);
			}
			if (e is AssassinAI a)
			{
				a.deathRs = e.bodyRenderer;
				a.deathMaterials = new Material[6];
				for (int i = 0; i < 6; i++) a.deathMaterials[i] = new Material((Shader)null);
			}
			break;
		case "Teethy":
			Set(e, "health 150 standartSpeed 5");
			((Teethy)e).meleeAttacks = new[] {new Teethy.MeleeAttackTeethy {name = "Bite", animationTrigger = "Attack1", preAttackTime = 0.4f, weaponActivationTime = 0.4f, postAttackTime = 0.5f, attackRange = 3f, attackCooldown = 2f, damageCollider = Weapon(e, "Teeth", 10f)}};
			break;
		case "ShielderMeleeAI":
			Set(e, "health 150 standartSpeed 4 preAnim 0.5 postAnim 0.6 weaponActivationTime 0.3 preAnim2 0.4 postAnim2 0.5 weaponActivationTime2 0.3 attackRange 2.5");
			((ShielderMeleeAI)e).hammer = Weapon(e, "Hammer", 12f).gameObject;
			((ShielderMeleeAI)e).shieldGo = Shield(e);
			break;
		case "ShielderSoldierAi":
			Set(e, "health 120 attackCooldown 2.5 standartSpeed 4 preAnim 0.5 postAnim 0.5 attackRange 2.5");
			ShielderSoldierAi ss = (ShielderSoldierAi)e;
			ss.projectile = Shot<Projectile>("EnemyShot").gameObject;
			// Its shots start ahead of the shield, which would stop them.
			ss.spawnPoint = Child(root, "ShotPoint", 0f, 1.5f, 1.6f).transform;
			ss.shieldGo = Shield(e);
			break;
		case "ShooterSoldierAi":
		case "AlienDaemon":
		case "ShooterRocketFlyer":
			Set(e, "health 80 attackCooldown 3 standartSpeed 4");
			ShooterSoldierAi.RangedAttack[] v = {Volley(root, "Shoot", 3, 3f), Volley(root, "Shoot2", 1, 5f)};
			Put(e, "rangedAttacks", e is ShooterRocketFlyer ? (object)System.Array.ConvertAll(v, Rocket) : v);
			if (e is ShooterRocketFlyer rf)
			{
				rf.chest = e.allBodyparts[1];
				rf.jetParticles = Child(root, "JetParticles", 0f, 1.2f, -0.3f, false);
				// The model (body, spawn points, jet) rises by heightPoint in flight.
				rf.heightPoint = Child(root, "Model", 0f, 0f, 0f).transform;
				for (int i = root.transform.childCount - 1; i >= 0; i--)
					if (root.transform.GetChild(i) != rf.heightPoint) root.transform.GetChild(i).parent = rf.heightPoint;
				e.decapitateBodyParts = parts.ToArray();
			}
			break;
		case "AlienEye":
		case "InsectFlying":
		case "NaziDrone":
			Set(e, "health 60 attackCooldown 2.5 dropKoefficent 0.8 standartSpeed 4");
			Put(e, "projectile", Shot<Projectile>("EnemyShot").gameObject);
			Put(e, "spawnPoint", spawn);
			if (cls != "AlienEye") Put(e, "parts", Pieces(root, 3));
			// The drone's shots leave from its gun, which NaziDrone turns to the player.
			if (e is NaziDrone nd) spawn.parent = (nd.gunPoint1 = Child(root, "GunPoint", 0f, 1.2f, 0.4f).transform);
			if (cls == "InsectFlying") rootCol = root.AddComponent<CapsuleCollider>();
			break;
		case "InsectScorpion":
			Set(e, "health 150 standartSpeed 5 koef 1 preAttackTime 0.4 postAttackTime 0.5 weaponActivationTime 0.3 attackRange 3");
			InsectScorpion sc = (InsectScorpion)e;
			rootCol = root.AddComponent<CapsuleCollider>();
			sc.damageCollider = Weapon(e, "Sting", 10f);
			sc.slimeDamageCollider = Box(root, "SlimeZone", 0.5f, 3f, true, 0f);
			sc.slimeDamageCollider.enabled = false;
			sc.slimeDamageCollider.gameObject.AddComponent<AudioSource>();
			sc.slimeDamageCollider.gameObject.AddComponent<HitlerFloorFire>();
			break;
		case "NaziRider":
			Set(e, "health 80 attackCooldown 3");
			((NaziRider)e).rangedAttacks = new[] {Volley(root, "Shoot", 3, 3f)};
			break;
		case "ElementalBoss":
			Set(e, "health 1600 dropKoefficent 0 standartSpeed 4");
			ElementalBoss eb = (ElementalBoss)e;
			// One collider, the chest's grown over the whole body, takes its hits once the wake ends (the limbs' are off).
			foreach (Rigidbody r in e.allBodyparts) r.GetComponent<Collider>().enabled = false;
			BoxCollider body = (BoxCollider)(eb.colliderC = e.allBodyparts[1].GetComponent<Collider>());
			body.center = new Vector3(0f, -0.2f, 0f);
			body.size = new Vector3(0.8f, 2f, 0.8f);
			eb.meleeAttackCollider = Weapon(e, "MeleeBlast", 12f).gameObject;
			eb.meleeAttackCollider.GetComponent<Collider>().enabled = true;
			eb.meleeAttackCollider.SetActive(false);
			eb.ballProjectile = Shot<Projectile>("ElementalBall").gameObject;
			eb.chestEffect = Child(root, "ChestEffect", 0f, 1.2f, 0.6f);
			eb.laserGo = Child(root, "Laser", 0f, 1.2f, 0.6f, false);
			eb.elementalAudio = e.GetComponent<AudioSource>();
			eb.balstAudio = root.AddComponent<AudioSource>();
			root.transform.localScale = Vector3.one * 2f;
			break;
		case "HitlerBoss":
			Set(e, "health 1500 dropKoefficent 0 standartSpeed 3.5");
			HitlerBoss hb = (HitlerBoss)e;
			e.enabled = false;
			// Within 1 m of its tower before it holds it.
			e.GetComponent<NavMeshAgent>().stoppingDistance = 0.5f;
			e.decapitateBodyParts = parts.ToArray();
			(hb.shieldCollider = Box(root, "BossShield", 1.2f, 2.2f, false).gameObject).AddComponent<MeshRenderer>().enabled = false;
			hb.shieldCollider.tag = "Enemy";
			hb.gunInHandModel = Child(root, "GunInHand", 0.4f, 1.2f, 0.3f, false);
			hb.gunOnFloorMoel = Child(root, "GunOnFloor", 0.8f, 0f, 0.5f);
			hb.spawmPoint = spawn;
			hb.projectile = EngineHost.CreatePrefab("Tracer");
			hb.projectile.AddComponent<DestroyAfter>().timeD = 1f;
			hb.spherePrefab = Shot<BossHomingEnergy>("HomingSphere").gameObject;
			hb.fireCollider = Box(root, "FloorFire", 0f, 6f, true);
			hb.fireCollider.enabled = false;
			hb.fireCollider.gameObject.AddComponent<AudioSource>();
			hb.floorFire = hb.fireCollider.gameObject.AddComponent<HitlerFloorFire>();
			break;
		case "DemonBoss":
			Set(e, "health 1000 dropKoefficent 0 standartSpeed 4");
			DemonBoss db = (DemonBoss)e;
			e.enabled = false;
			// Within 0.1 m of a wandering point before it waits there.
			e.GetComponent<NavMeshAgent>().stoppingDistance = 0f;
			db.projSpawnPos = spawn;
			db.projectilePrefab = Shot<Projectile>("DemonShot").gameObject;
			// The trap under the player: a 3 m fire zone, burning once DemonBoss turns its collider on.
			db.firePrefab = EngineHost.CreatePrefab("FireTrap");
			BoxCollider fire = db.firePrefab.AddComponent<BoxCollider>();
			fire.isTrigger = true;
			fire.enabled = false;
			fire.size = new Vector3(3f, 2f, 3f);
			db.firePrefab.AddComponent<HitlerFloorFire>();
			db.firePrefab.AddComponent<DestroyAfter>().timeD = 6f;
			db.addPrefab = Get("MeleeSoldierAi");
			// The laser phase's beam: 12 m long at knee height, turning round the boss, burning the player it sweeps over.
			db.rotatingLaser = Child(root, "RotatingLaser", 0f, 0.5f, 0f, false);
			db.rotatingLaser.AddComponent<AutoMoveAndRotate>().rotateDegreesPerSecond.value = new Vector3(0f, 60f, 0f);
			BoxCollider beam = db.rotatingLaser.AddComponent<BoxCollider>();
			beam.isTrigger = true;
			beam.center = new Vector3(0f, 0f, 6f);
			beam.size = new Vector3(0.3f, 0.6f, 12f);
			SpearCollider burn = db.rotatingLaser.AddComponent<SpearCollider>();
			burn.parent = e;
			burn.damage = 10f;
			root.transform.localScale = Vector3.one * 1.5f;
			break;
		case "TheHermit":
			Set(e, "health 2000 dropKoefficent 0 standartSpeed 4 currentPhase -1");
			TheHermit th = (TheHermit)e;
			th.meleeAttacks = new[] {Melee("Attack1", 3f, 0f, 2f, 0f), Melee("Attack2", 6f, 3f, 5f, 3f)};
			th.spear = Weapon(e, "Sword", 15f).transform;
			th.smallSkull = Shot<BossHomingEnergy>("Skull").gameObject;
			th.fireBall = Shot<HermitFireball>("Fireball").gameObject;
			th.voiceSource = root.AddComponent<AudioSource>();
			th.lm = ~0;
			// Its crystals stand in its hall (the scene places them).
			th.laserToCrystals = new GameObject[4];
			th.laserToCrystalsRenderers = new LineRenderer[4];
			for (int i = 0; i < 4; i++)
			{
				th.laserToCrystals[i] = Child(root, "CrystalLaser" + i, 0f, 2f, 0f, false);
				th.laserToCrystalsRenderers[i] = th.laserToCrystals[i].AddComponent<LineRenderer>();
			}
			th.rotatingLasers = new[] {Child(root, "RotatingLaser0", 0f, 1.5f, 0f, false), Child(root, "RotatingLaser1", 0f, 1.5f, 0f, false)};
			// The laser eyes, in front of the head.
			th.laserEye1 = Child(root, "LaserEye1", -0.1f, 1.75f, 0.3f, false);
			th.laserEye2 = Child(root, "LaserEye2", 0.1f, 1.75f, 0.3f, false);
			// Shown only while the game switches them on.
			th.shieldGO = Child(root, "Shield", 0f, 1.2f, 0f, false);
			th.teleportFog = Child(root, "TeleportFog", 0f, 0f, 0f, false);
			th.runningTrail = Child(root, "RunningTrail", 0f, 0f, 0f, false);
			break;
		}
		if (rootCol)
			rootCol.tag = "Enemy";
	}

	static ShooterRocketFlyer.RangedAttack Rocket(ShooterSoldierAi.RangedAttack r)
	{
		return new ShooterRocketFlyer.RangedAttack {name = r.name, animationName = r.animationName, projectile = r.projectile, spawnPoint = r.spawnPoint, preAnim = r.preAnim, postAnim = r.postAnim,
			attackCooldown = r.attackCooldown, cooldownBetweenProjectiles = r.cooldownBetweenProjectiles, projectileAmount = r.projectileAmount, BreaksWithDamage = r.BreaksWithDamage, accuracy = r.accuracy};
	}

	/// <summary>
	/// For tests (not a game scene): ground, the player at the origin looking along +z, a bare level manager and
	/// one enemy of the class 10 m ahead, facing the player.
	/// </summary>
	public static void Arena(string cls)
	{
		LevelRig.Build();
		Child(null, "Ground", 0f, -0.5f, 0f).AddComponent<BoxCollider>().size = new Vector3(400f, 1f, 400f);
		LevelManagerBase m = Wiring.Add<LevelManagerBase>(null, "LevelManager");
		m.wavesDatabase = new Wave[0];
		m.energyDrop = EngineHost.CreatePrefab("EnergyDrop");
		m.healthDrop = EngineHost.CreatePrefab("HealthDrop");
		m.ammoDrop = new GameObject[6];
		for (int i = 0; i < 6; i++) m.ammoDrop[i] = EngineHost.CreatePrefab("AmmoDrop" + i);
		Wiring.Fill(m.gameObject);
		BaseEnemy e = ((GameObject)UnityEngine.Object.Instantiate(Get(cls), new Vector3(0f, 0f, 10f), Quaternion.Euler(0f, 180f, 0f))).GetComponent<BaseEnemy>();
		// Fight, wander, tower ... positions: four points around the enemy, 8 to 14 m from the player.
		foreach (FieldInfo f in e.GetType().GetFields())
		{
			if (f.FieldType != typeof(Transform[]) || !(f.Name.EndsWith("ositions") || f.Name.Contains("Place"))) continue;
			Transform[] t = new Transform[4];
			for (int i = 0; i < 4; i++) t[i] = Child(null, f.Name + i, i * 4f - 6f, 0f, 8f + i * 2f).transform;
			f.SetValue(e, t);
		}
	}

	/// <summary>
	/// A cocoon hanging at pos (a solid 1.2 m box that shots hurt) holding an InsectFlying, inactive until the cocoon bursts;
	/// the insect then takes the given fight positions.
	/// </summary>
	public static Cocoon Cocoon(Vector3 pos, Transform[] fight)
	{
		GameObject go = new GameObject("Cocoon");
		go.transform.position = pos;
		go.AddComponent<BoxCollider>().size = Vector3.one * 1.2f;
		Cocoon c = go.AddComponent<Cocoon>();
		c.debris = Pieces(go, 3);
		c.destroyedMesh = Child(go, "destroyedMesh", 0f, 0f, 0f, false);
		c.explosion = Child(go, "explosion", 0f, 0f, 0f, false);
		c.bloodCloud = EngineHost.CreatePrefab("BloodCloud");
		c.bloodCloud.AddComponent<DestroyAfter>().timeD = 1f;
		c.fighPositions = fight;
		c.flyerIn = ((GameObject)UnityEngine.Object.Instantiate(Get("InsectFlying"), pos, Quaternion.identity)).GetComponent<InsectFlying>();
		c.flyerIn.transform.parent = go.transform;
		c.flyerIn.gameObject.SetActive(false);
		Wiring.Fill(go);
		return c;
	}

	/// <summary>
	/// A Teethy carrying a NaziRider ("Rider", with its own Animator) that reads the mount's agent.
	/// </summary>
	static GameObject Rider()
	{
		GameObject mount = Build("Teethy");
		GameObject rider = Build("NaziRider");
		rider.transform.parent = mount.transform;
		rider.transform.localPosition = new Vector3(0f, 1.2f, 0f);
		NaziRider r = rider.GetComponent<NaziRider>();
		r.TeethyAgent = mount.GetComponent<NavMeshAgent>();
		mount.GetComponent<Teethy>().rider = r;
		return mount;
	}
}
