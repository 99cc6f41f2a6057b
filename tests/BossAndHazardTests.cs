/*
 * Tests the bosses, hazards and props by building a bare arena for each test and driving it with
 * engine steps, scripted input and direct damage calls. Arena registers and loads a scene whose
 * builder adds ground, a level manager of the chosen type and, if one is named, a boss prefab. It
 * then lets the test's callback fill in the fields that boss needs before the wiring pass. Shoot
 * advances one engine step per hit and Within advances in 0.1 s slices, while Play feeds text
 * commands and Out collects the printed lines the asserts search.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Issue 7, items 9 and 12: the bosses' phases and ends, the hazards and props, each in a small arena of its own:
/// the level rig, ground, the level's manager and the boss 10 m ahead of the player.
/// </summary>
public class BossAndHazardTests : MenuTest
{
	/// <summary>
	/// The boss health slider; its value is health as a fraction of max, so half health reads 0.5,
	/// as the elemental test asserts.
	/// </summary>
	static UISlider Bar => InterfaceController.instance.bossHealth;
	static PlayerScript P => PlayerScript.instance;
	/// <summary>
	/// Turns the id into a member name of the enum type named Achievement, found by name in the
	/// game's assembly, and looks that name up among the unlocked achievements.
	/// </summary>
	static bool Got(int id) => SteamManager.Unlocked.Contains(Enum.GetName(typeof(PlayerScript).Assembly.GetType("Achievement"), id));
	/// <summary>
	/// Instantiate gives each copy the suffix (Clone), and GameObject.Find sees only active
	/// objects, so this holds only while a spawned copy is active.
	/// </summary>
	static bool Seen(string name) => GameObject.Find(name + "(Clone)") != null;

	/// <summary>
	/// Reads the arguments as x, z pairs at ground height: Points(-5, 15, 5, 15) gives (-5, 0, 15)
	/// and (5, 0, 15); the integer halving drops an odd last value.
	/// </summary>
	static Transform[] Points(params float[] xz)
	{
		Transform[] t = new Transform[xz.Length / 2];
		for (int i = 0; i < t.Length; i++) (t[i] = new GameObject("Point").transform).position = new Vector3(xz[2 * i], 0f, xz[2 * i + 1]);
		return t;
	}

	/// <summary>
	/// Builds a trigger cube with the given edge length at x 0, 1 m up, at depth z; the kinematic
	/// Rigidbody lets it take part in trigger contacts without falling.
	/// </summary>
	static T Trigger<T>(string name, float z, float size) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(0f, 1f, z);
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.isTrigger = true;
		c.size = Vector3.one * size;
		go.AddComponent<Rigidbody>().isKinematic = true;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// b is assigned inside the scene builder, so it is filled only once LoadScene and Step have
	/// run that builder; with a null boss nothing is spawned and null is returned.
	/// </summary>
	B Arena<T, B>(string boss, Action<T, B> set) where T : LevelManagerBase where B : BaseEnemy
	{
		B b = null;
		EngineHost.RegisterScene(-1, "Arena", () =>
		{
			LevelRig.Build();
			GameObject ground = new GameObject("Ground");
			ground.transform.position = new Vector3(0f, -0.5f, 0f);
			ground.AddComponent<BoxCollider>().size = new Vector3(400f, 1f, 400f);
			T m = Wiring.Add<T>(null, "LevelManager");
			m.wavesDatabase = new Wave[0];
			// Fourteen mono clips of 88200 samples at 44100 Hz, two seconds each.
			m.dialogue = Enumerable.Range(0, 14).Select(i => AudioClip.Create("dialogue" + i, 88200, 1, 44100, false)).ToArray();
			m.voiceSource = m.gameObject.AddComponent<AudioSource>();
			m.ammoDrop = Enumerable.Range(0, 6).Select(i => EngineHost.CreatePrefab("AmmoDrop" + i)).ToArray();
			// The boss stands 10 m along z, turned 180 degrees to face back toward the origin.
			if (boss != null) b = Object.Instantiate(EnemyPrefabs.Get(boss), new Vector3(0f, 0f, 10f), Quaternion.Euler(0f, 180f, 0f)).GetComponent<B>();
			set(m, b);
			// Wiring.Fill runs after the test's callback, so any field the test assigns there is
			// already in place when the wiring pass runs.
			Wiring.Fill(m.gameObject);
		});
		// Reset comes first so that each test starts from a fresh engine; the single Step then
		// runs the new scene's first frame.
		EngineHost.Reset();
		EngineHost.LoadScene("Arena");
		EngineHost.Step();
		// Invincibility is set after the load; tests that check damage to the player turn it off
		// for that stretch.
		P.invincible = true;
		return b;
	}

	/// <summary>
	/// Plays on until the condition holds, at most the given seconds.
	/// </summary>
	static bool Within(float seconds, Func<bool> f)
	{
		// Checks f before each 0.1 s slice and once more after the loop, so 8 seconds is at most
		// 80 slices, and f must still hold on that final call; the laser check's struck flag stays
		// true across that last call.
		for (float t = 0f; t < seconds && !f(); t += 0.1f) EngineHost.Run(0.1f);
		return f();
	}

	/// <summary>
	/// The mouse move that turns the player's view onto the point.
	/// </summary>
	public static string Look(Vector3 at)
	{
		Vector3 d = at - P.cameraTr.position;
		// Yaw is measured from the heading of the player's body; the camera's local x angle is the
		// pitch, moved from 0..360 into -180..180 before the target's elevation is added.
		float yaw = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg - P.transform.eulerAngles.y, pitch = P.cameraTr.localEulerAngles.x;
		pitch = (pitch > 180f ? pitch - 360f : pitch) + Mathf.Asin(d.y / d.magnitude) * Mathf.Rad2Deg;
		// Wraps yaw into -180..180 and divides both angles by 5: for a target 90 degrees to the
		// right, d = (1, 0, 0), Atan2 gives 90, (90 + 540) % 360 - 180 = 90, and the mouse x is
		// 18. Invariant keeps the decimal point a dot in any culture.
		return FormattableString.Invariant($"mouse {((yaw % 360f + 540f) % 360f - 180f) / 5f} {pitch / 5f}");
	}

	/// <summary>
	/// Shoots the boss in the chest, 1% of max a shot, one shot a frame, until its health is at most frac * max.
	/// </summary>
	static void Shoot(BaseEnemy b, float max, float frac)
	{
		// Takes the first upper-body part, counting inactive parts too; First throws if the boss
		// has none.
		Bodypart chest = b.GetComponentsInChildren<Bodypart>(true).First(p => p.limbType == BaseEnemy.LimbType.upperBody);
		// Stops once health is within 0.01 of the mark, at death, or after 600 shots. With max
		// 1600 each shot does 16, so going from full to half takes 50 shots if each lands in full.
		// The cap only ends the loop and leaves the caller's asserts to fail.
		for (int i = 0; i < 600 && b.health > frac * max + 0.01f && !b.isDead; i++)
		{
			chest.OnStandartAttack(max * 0.01f, chest.transform.position, Vector3.forward, Quaternion.identity);
			// One engine step per shot, so phase changes can run between hits.
			EngineHost.Step();
		}
	}

	[Fact]
	public void Job9_ElementalBossWakesTurnsToPhase1AndDies()
	{
		ElementalBoss b = Arena<Level3Manager, ElementalBoss>("ElementalBoss", (m, e) =>
		{
			// A single point, (0, 0, 20), 10 m beyond the boss.
			e.centerPoint = Points(0f, 20f)[0];
			e.chestEffect.transform.localPosition = new Vector3(0f, 1.2f, 0.6f);
			m.bossScript = e;
			m.finalDoor = Wiring.Add<Animator>(null, "finalDoor");
			m.finalDoor.gameObject.AddComponent<AudioSource>();
			m.finalDoorOcclusion = m.finalDoor.gameObject.AddComponent<OcclusionPortal>();
		});
		// Asleep, it takes no revolver shot, at its head or its legs.
		Play("mouse 0 2.04", "key Mouse0", "wait 0.5", "mouse 0 -3", "key Mouse0");
		// The boss is woken by hand, and the 5.5 s wait lets it become fully active, which the
		// next assert checks.
		b.BossAwake();
		Play("wait 5.5");
		// Full health equals the max passed to Shoot, so every fraction below is a fraction of
		// 1600.
		Assert.True(b.enabled && b.colliderC.enabled && b.health == 1600f);
		// Down to 800, the half mark, after which phase 1 is expected.
		Shoot(b, 1600f, 0.5f);
		Assert.Equal(1, b.currentPhase);
		Assert.Equal(0.5f, Bar.value, 2);
		// Within 8 s of the phase change, the chest effect must be active and an ElementalBall
		// copy must be present.
		Assert.True(Within(8f, () => b.chestEffect.activeSelf && Seen("ElementalBall")));
		Shoot(b, 1600f, 0f);
		// LevelManagerBase.instance is typed as the base class, hence the cast to reach finalDoor.
		Assert.True(Got(57) && !Bar.gameObject.activeSelf && ((Level3Manager)LevelManagerBase.instance).finalDoor.GetBool("isOpen"));
	}

	/// <summary>
	/// Half its health gone while it stands at the player between two swings, the boss still walks to the centre.
	/// </summary>
	[Fact]
	public void Job9_ElementalBossLeavesTheMeleeForTheCentre()
	{
		ElementalBoss b = Arena<Level3Manager, ElementalBoss>("ElementalBoss", (m, e) => m.bossScript = e);
		b.centerPoint = Points(0f, 20f)[0];
		b.BossAwake();
		Play("wait 5.5");
		// Stops at 816, just above half, so the phase change has not happened yet.
		Shoot(b, 1600f, 0.51f);
		// Waits for a swing to start and then to end, so that the half mark is crossed in the gap
		// between swings.
		Assert.True(Within(10f, () => b.isMeleeAttacking) && Within(3f, () => !b.isMeleeAttacking));
		Shoot(b, 1600f, 0.5f);
		// Coming within 0.25 m of the centre point inside 8 s shows that it left the player.
		Assert.True(Within(8f, () => Vector3.Distance(b.transform.position, b.centerPoint.position) < 0.25f));
	}

	[Fact]
	public void Job9_HitlerPhasesSpheresFireAndGunDrop()
	{
		// Captured in the callback, since Arena returns only the boss.
		Level6Manager lm = null;
		HitlerBoss b = Arena<Level6Manager, HitlerBoss>("HitlerBoss", (m, e) =>
		{
			lm = e.manager = m;
			// Two fight positions at x -5 and x 5, z 15; the tower and sphere places are single
			// points.
			e.fightPositions = Points(-5f, 15f, 5f, 15f);
			e.TowerPlaces = Points(0f, 20f);
			e.spheresPhase3Place = Points(0f, 8f);
			e.energyGunPickup = EngineHost.CreatePrefab("EnergyGunPickup");
			m.endLevelTrigger = Wiring.Child(null, "EndLevel", false);
		});
		b.BossAwake();
		// The 16 s wait covers the boss's start, until it is enabled with the gun in hand.
		Play("wait 16");
		Assert.True(b.enabled && b.gunInHandModel.activeSelf);
		// Max 1500 makes each shot 15; the 0.79 mark leaves about 1185, and phase 1 with the fire
		// collider on is expected 4 s later.
		Shoot(b, 1500f, 0.79f);
		Play("wait 4");
		Assert.True(b.currentPhase == 1 && b.fireCollider.enabled);
		Assert.Equal(0.79f, Bar.value, 2);
		Shoot(b, 1500f, 0.6f);
		// After going on to 0.6, the boss is back in phase 0 with the fire off.
		Assert.True(b.currentPhase == 0 && !b.fireCollider.enabled);
		Shoot(b, 1500f, 0.39f);
		Shoot(b, 1500f, 0.09f);
		// Two more marks, 0.39 and 0.09, bring phase 2: the shield is gone and a homing sphere
		// appears within 10 s.
		Assert.True(b.currentPhase == 2 && !b.shieldCollider.activeSelf && Within(10f, () => Object.FindObjectsOfType<BossHomingEnergy>().Length > 0));
		BossHomingEnergy[] spheres = Object.FindObjectsOfType<BossHomingEnergy>();
		// A sphere shot with the revolver counts toward the 50 blasts of ENERGYBLASTS.
		typeof(Level6Manager).GetField("currentBlastedWithP", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(lm, 49);
		Play(Look(spheres[0].transform.position), "key Mouse0");
		Assert.True(Got(115));
		Shoot(b, 1500f, 0f);
		Play("wait 0.1");
		// Unity's overloaded equality makes a destroyed object test as null, so !x holds for every
		// sphere that went with the boss's death.
		Assert.True(Got(114) && Seen("EnergyGunPickup") && spheres.All(x => !x));
		Play("wait 25");
		// The end trigger must be active after the 25 s that follow the death.
		Assert.True(lm.endLevelTrigger.activeSelf);
	}

	[Fact]
	public void Job9_DemonBossVolleysAddsLaserPhaseAndEnd()
	{
		DemonBoss b = Arena<Rumble4Manager, DemonBoss>("DemonBoss", (m, e) =>
		{
			e.levelManager = m;
			m.bossScript = e;
			e.wanderingPositions = Points(-4f, 12f, 4f, 12f);
			e.addSpawnPositions = Points(4f, 6f);
		});
		// The act coroutine is started by hand, not by a wake call.
		b.StartCoroutine(b.BossAct());
		// It walks to its first wandering point, waits there and goes on; its fire trap burns the player under it.
		Assert.True(Within(20f, () => Vector3.Distance(b.transform.position, b.wanderingPositions[1].position) < 0.1f));
		Assert.True(Within(10f, () => Object.FindObjectsOfType<MeleeSoldierAi>().Length > 0 && Seen("FireTrap") && Object.FindObjectOfType<HitlerFloorFire>().playerisHere));
		// Max 1000 makes each shot 10; the 0.8 mark is 800, reached in 20 full shots.
		Shoot(b, 1000f, 0.8f);
		Play("wait 3");
		Assert.True(b.currentPhase == 1 && !b.demonModel.activeSelf && b.rotatingLaser.activeSelf);
		// Its turning laser strikes the player for 10 (the adds kept away).
		P.invincible = false;
		// Player health before the laser window; the lambda below updates h on every slice.
		float h = P.m_Player.Health.Get();
		bool struck = false;
		Assert.True(Within(7f, () =>
		{
			// The adds are destroyed on every slice, so only the laser can hurt the player.
			foreach (MeleeSoldierAi a in Object.FindObjectsOfType<MeleeSoldierAi>()) Object.Destroy(a.gameObject);
			// The left-hand h is read before the assignment stores the new health, so the
			// difference is the loss over one 0.1 s slice. Only a loss of exactly 10 sets struck,
			// and |= keeps it set through Within's final call.
			struck |= h - (h = P.m_Player.Health.Get()) == 10f;
			return struck;
		}));
		P.invincible = true;
		// The laser stretch took no boss health: the bar still reads 0.8.
		Assert.Equal(0.8f, Bar.value, 2);
		Shoot(b, 1000f, 0f);
		// The boss's death also kills every add that is left.
		Assert.True(!Bar.gameObject.activeSelf && Object.FindObjectsOfType<MeleeSoldierAi>().All(a => a.isDead));
		Play("wait 6.5");
		// Within 6.5 s of the death, a line for scene 5 has been printed.
		Assert.Contains("[scene] 5 ", Out.ToString());
	}

	/// <summary>
	/// A boss's head takes its hits without coming off: two of Hitler's limbs' worth of damage leave him standing.
	/// </summary>
	[Theory]
	[InlineData("HitlerBoss")]
	[InlineData("DemonBoss")]
	[InlineData("TheHermit")]
	public void Job9_BossesKeepTheirHeads(string boss)
	{
		// LevelManagerBase itself serves as the manager, and enabling the boss is its only setup.
		BaseEnemy b = Arena<LevelManagerBase, BaseEnemy>(boss, (m, e) => e.enabled = true);
		Bodypart head = b.GetComponentsInChildren<Bodypart>().First(p => p.limbType == BaseEnemy.LimbType.head);
		// Three head hits of 20, 60 in all, with no engine step between them.
		for (int i = 0; i < 3; i++) head.OnStandartAttack(20f, head.transform.position, Vector3.forward, Quaternion.identity);
		// Unity's Vector3 == compares within a small tolerance, so this holds unless the head was
		// rescaled.
		Assert.True(!b.isDead && head.transform.localScale == Vector3.one);
	}

	[Fact]
	public void Job9_HermitShieldCrystalsMeleeAndDeath()
	{
		TheHermit b = Arena<Level9Manager, TheHermit>("TheHermit", (m, e) =>
		{
			m.finalBossGo = e.gameObject;
			m.endPortal = Wiring.Child(null, "EndPortal", false);
			// Four crystals, each with its collider off, 50 health and a link back to the boss,
			// wired one by one.
			e.crystals = Enumerable.Range(0, 4).Select(i => Wiring.Add<HermitCrystal>(null, "Crystal" + i)).ToArray();
			foreach (HermitCrystal c in e.crystals)
			{
				c.gameObject.AddComponent<BoxCollider>().enabled = false;
				c.hermit = e;
				c.health = 50f;
				Wiring.Fill(c.gameObject);
			}
		});
		// 13.2 s covers the Hermit's start, until its bar shows.
		Play("wait 13.2");
		Assert.True(Bar.gameObject.activeSelf);
		// Max 2000 makes each shot 20; the 0.65 mark is 1300.
		Shoot(b, 2000f, 0.65f);
		Play("wait 2.2");
		Assert.True(b.currentPhase == 1 && b.shieldGO.activeSelf && b.crystals.All(c => c.GetComponent<Collider>().enabled));
		// 60 damage to each is more than the 50 health set above, so every crystal breaks, and 0.1
		// s later the shield is down.
		foreach (HermitCrystal c in b.crystals) c.SendMessage("Damage", 60f);
		Play("wait 0.1");
		Assert.True(b.currentPhase == 0 && !b.shieldGO.activeSelf);
		// The 0.32 mark is 640; phase 2 with the armoured body follows within 12.6 s.
		Shoot(b, 2000f, 0.32f);
		Play("wait 12.6");
		Assert.True(b.currentPhase == 2 && b.armoredBody.enabled);
		// Up to ten rounds of shooting toward zero, with a second between rounds, ending early
		// once the boss is dead, since one round may not kill it.
		for (int i = 0; i < 10 && !b.isDead; i++) { Shoot(b, 2000f, 0f); Play("wait 1"); }
		Assert.False(Bar.gameObject.activeSelf);
		Play("wait 11");
		Assert.True(Got(134) && ((Level9Manager)LevelManagerBase.instance).endPortal.activeSelf);
	}

	/// <summary>
	/// One hit from above 66% to below 60% of its health raises the Hermit's shield all the same.
	/// </summary>
	[Fact]
	public void Job9_HermitShieldsAfterABigHit()
	{
		TheHermit b = Arena<Level9Manager, TheHermit>("TheHermit", (m, e) => m.finalBossGo = e.gameObject);
		Play("wait 13.2");
		// 0.67 of 2000 is 1340, still above 1320, the two-thirds mark.
		Shoot(b, 2000f, 0.67f);
		Bodypart chest = b.GetComponentsInChildren<Bodypart>().First(p => p.limbType == BaseEnemy.LimbType.upperBody);
		// A single 200 hit takes 1340 to 1140 if it lands in full, past 1200 (60%) in one step;
		// the assert checks that health is below 1200.
		chest.OnStandartAttack(200f, chest.transform.position, Vector3.forward, Quaternion.identity);
		Play("wait 2.2");
		Assert.True(b.health < 1200f && b.currentPhase == 1 && b.shieldGO.activeSelf);
	}

	static GameObject Prop<T>(string name, float x, float z, out T t, float size = 1f) where T : Component
	{
		// Trigger places the box at x 0, so the position is set again here with x.
		t = Trigger<T>(name, z, size);
		t.transform.position = new Vector3(x, 1f, z);
		return t.gameObject;
	}

	[Fact]
	public void Job12_BarrelGeneratorsPlatformTornadoAndFloorFire()
	{
		ExplosiveBarrel barrel = null;
		Level6Generator[] gens = new Level6Generator[2];
		GuardPlatform gp = null;
		HitlerFloorFire fire = null;
		Level6Manager lm = null;
		// With no boss, b stays null and only the manager and the props are built.
		Arena<Level6Manager, BaseEnemy>(null, (m, e) =>
		{
			lm = m;
			m.levelDoors = Enumerable.Range(0, 5).Select(i => Wiring.Add<Door>(m.gameObject, "door" + i)).ToArray();
			// The fifth door starts locked, and destroying the generators must unlock it.
			m.levelDoors[4].isLocked = true;
			LevelRig.Arrays(m, "doorsRenderer 3");
			m.doorsRenderer[2].material = new Material((Shader)null);
			// The barrel's box is made solid instead of a trigger.
			Prop("Barrel", 3f, 4f, out barrel).GetComponent<Collider>().isTrigger = false;
			Wiring.Add<MeshRenderer>(barrel.gameObject, "BarrelMesh");
			barrel.explosion = EngineHost.CreatePrefab("BarrelExplosion");
			barrel.desbris = new[] {Wiring.Child(barrel.gameObject, "BarrelDebris", false)};
			for (int i = 0; i < 2; i++)
			{
				Level6Generator g = gens[i] = Wiring.Add<Level6Generator>(null, "Generator" + i);
				g.levelManager = m;
				g.number = i;
				g.explosion = Wiring.Child(g.gameObject, "explosion", false);
				g.secondMesh = Wiring.Child(g.gameObject, "secondMesh", false);
				g.debris = new[] {Wiring.Child(g.gameObject, "debris", false)};
				g.debris[0].AddComponent<Rigidbody>();
			}
			gp = Wiring.Add<GuardPlatform>(null, "GuardPlatform");
			// The platform hangs 6 m up at z 20 and patrols between x -5 and x 5.
			gp.transform.position = new Vector3(0f, 6f, 20f);
			gp.patrolPositions = Points(-5f, 20f, 5f, 20f);
			gp.muzzle = Wiring.Child(gp.gameObject, "muzzle", false).transform;
			gp.source = Wiring.Child(gp.gameObject, "source", false).transform;
			gp.firePoints = new[] {gp.muzzle};
			gp.projectile = EngineHost.CreatePrefab("PlatformShot");
			Tornado t;
			// A 2 m tornado at z 8, patrolling between the origin and its own spot.
			Prop("Tornado", 0f, 8f, out t, 2f);
			t.patrolPositions = Points(0f, 0f, 0f, 8f);
			// The floor fire sits at (30, -30), far from the other props, so the player meets it
			// only when moved there.
			Prop("FloorFire", 30f, -30f, out fire, 3f);
			Wiring.Fill(barrel.gameObject, gens[0].gameObject, gens[1].gameObject, gp.gameObject, t.gameObject, fire.gameObject);
		});
		// Damage to the player counts from here on, so the hazards can lower health.
		P.invincible = false;
		// 10 damage to the barrel and 25 to each generator, sent as Damage messages.
		barrel.SendMessage("Damage", 10f);
		foreach (Level6Generator g in gens) g.SendMessage("Damage", 25f);
		gp.Activate();
		Play("wait 2");
		// !barrel is true once Unity has destroyed the barrel; its debris must have been detached
		// from it before that.
		Assert.True(!barrel && Seen("BarrelExplosion") && GameObject.Find("BarrelDebris").transform.parent == null);
		// Both generators show their second mesh and explosion, and door 4 is unlocked.
		Assert.True(gens.All(g => g.secondMesh.activeSelf && g.explosion.activeSelf) && !lm.levelDoors[4].isLocked);
		Assert.Contains("[hud] Checkpoint saved!", Out.ToString());
		Assert.StartsWith("Autosave", PlayerPrefs.GetString("LastSave"));
		float h = P.m_Player.Health.Get();
		Assert.True(h < 100f);
		Play("wait 9");
		// After 9 s the platform is firing and has moved off x 0 on its patrol.
		Assert.True(gp.muzzle.gameObject.activeSelf && Seen("PlatformShot") && gp.transform.position.x != 0f);
		// The player is placed inside the 3 m floor fire.
		P.transform.position = new Vector3(30f, 0f, -30f);
		h = P.m_Player.Health.Get();
		Play("wait 2.1");
		Assert.True(fire.playerisHere && P.m_Player.Health.Get() <= h - 10f);
		// The Hermit's burn ball bursts where it aimed into a fire area that burns the player standing in it.
		P.transform.position = new Vector3(-30f, 0f, -30f);
		// A fireball copied from the Hermit prefab, 5 m from the player along z and 2 m up, aimed
		// at the player's feet.
		HermitFireball ball = Object.Instantiate(EnemyPrefabs.Get("TheHermit").GetComponent<TheHermit>().fireBall, new Vector3(-30f, 2f, -25f), Quaternion.identity).GetComponent<HermitFireball>();
		ball.PlayerPos = P.transform.position;
		h = P.m_Player.Health.Get();
		Play("wait 1.6");
		// By 1.6 s the ball is gone, and the fire left behind has cost at least 10 health.
		Assert.True(!ball && P.m_Player.Health.Get() <= h - 10f);
	}

	/// <summary>
	/// The Energy Gun's haste sphere, appearing in a soldier's body where its parts overlap, bursts once.
	/// </summary>
	[Fact]
	public void Job12_HasteSphereBurstsOnceInABody()
	{
		BaseEnemy e = Arena<LevelManagerBase, BaseEnemy>("MeleeSoldierAi", (m, en) => { });
		// The sphere from the shooter at index 5 appears 1.2 m up the soldier's body.
		Object.Instantiate(P.WeaponShooters[5].GetComponent<EnergyGunHaste>().sphere, e.transform.position + Vector3.up * 1.2f, Quaternion.identity);
		Play("wait 0.1");
		// Exactly one explosion, not one for each overlapping body part.
		Assert.Single(Object.FindObjectsOfType<vp_Explosion>());
	}

	[Fact]
	public void Job12_DoorsOpenUnlessLockedAndHitsLeaveBlood()
	{
		Door door = null, locked = null;
		BaseEnemy e = Arena<LevelManagerBase, BaseEnemy>("MeleeSoldierAi", (m, en) =>
		{
			// The soldier is moved 20 m to the left, out of the doors' way.
			en.transform.position = new Vector3(-20f, 0f, 10f);
			Door[] d = new Door[2];
			for (int i = 0; i < 2; i++)
			{
				// Two 2 m door triggers at z 3, one at x 0 and one at x 20, each with an occlusion
				// portal.
				Prop("Door" + i, 20f * i, 3f, out d[i], 2f).AddComponent<OcclusionPortal>();
				d[i].anim = d[i].gameObject.AddComponent<Animator>();
				d[i].closedMessage = "Locked" + i;
			}
			door = d[0];
			(locked = d[1]).isLocked = true;
			Wiring.Fill(d[0].gameObject, d[1].gameObject);
		});
		// Walking forward for 0.8 s reaches the first door at z 3.
		Play("hold W 0.8", "wait 0.8");
		Assert.True(door.isOpen && door.anim.GetBool("isOpen") && door.GetComponent<OcclusionPortal>().open);
		P.transform.position = new Vector3(20f, 0f, 3f);
		Play("wait 0.2");
		// The locked door stays shut and prints its own closedMessage to the HUD.
		Assert.True(!locked.isOpen && Out.ToString().Contains("[hud] Locked1"));
		Texture2D red = BloodDecalsManager.instance.standartBodyDecals[0], skin = (Texture2D)e.bodyRenderer.material.mainTexture;
		// Only the decal's first four pixels are painted red, so its marks can be found in the
		// skin.
		red.SetPixels(Enumerable.Repeat(Color.red, 4).ToArray());
		Bodypart chest = e.GetComponentsInChildren<Bodypart>().First(p => p.limbType == BaseEnemy.LimbType.upperBody);
		// The hit lands 0.2 m behind the chest's facing.
		chest.OnStandartAttack(1f, chest.transform.position - chest.transform.forward * 0.2f, Vector3.forward, Quaternion.identity);
		Texture2D now = (Texture2D)e.bodyRenderer.material.mainTexture;
		// The hit swaps in a new texture holding red pixels, in place of the shared skin.
		Assert.True(now != skin && now.GetPixels().Contains(Color.red));
		// The bloodied copy goes with the corpse, 15 s after death.
		e.Damage(1000f);
		Play("wait 15.1");
		Assert.True(!e && !now);
	}
}
