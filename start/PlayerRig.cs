using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The player as the UFPS stand-in assembles it (see stubs/UFPS/vp_PlayerEventHandler.cs): "Player" with the UFPS parts and
/// PlayerScript, its camera with the image effects, and the six weapons in PlayerScript.weapons' order, each with its shooter,
/// its fire modes (disabled until bought) and a model "name(Clone)" holding the graphics control, a "spawn" point and an "Explosion".
/// Starts with the revolver in hand.
/// </summary>
public static class PlayerRig
{
	static readonly Type[][] modes = {
		new[] {typeof(RevolverRage), typeof(RevolverHaste), typeof(RevolverSubdual)},
		new[] {typeof(ShotgunRage), typeof(ShotgunHaste)},
		new[] {typeof(DynamiteRage), typeof(DynamiteSubdual)},
		new[] {typeof(MP40Rage), typeof(MP40Haste), typeof(MP40Subdual)},
		new[] {typeof(GrenadeLauncherHaste), typeof(GrenadeLauncherSubdual)},
		new[] {typeof(EnergyGunRage), typeof(EnergyGunHaste)},
	};
	// Cooldowns before upgrades, as the upgrade texts give them ("Reduces cooldown from 5 to 3 seconds" ...); 0 = no button.
	static readonly float[][] cooldowns = {new[] {5f, 8f, 6f}, new[] {8f, 8f}, new[] {0f, 0f}, new[] {10f, 6f, 10f}, new[] {10f, 0f}, new[] {3f, 8f}};
	// Held and tap firing rates (the haste modes restore 0.5 / 0.3 on the revolver and 1 on the shotgun), rays per shot.
	static readonly float[] rates = {0.5f, 1f, 1f, 0.1f, 1f, 0.5f}, tapRates = {0.3f, 1f, 1f, 0.1f, 1f, 0.5f};
	static readonly int[] rays = {1, 8, 1, 1, 1, 0};

	public static PlayerScript Build()
	{
		GameObject go = new GameObject("Player");
		go.tag = "Player";
		go.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
		vp_PlayerEventHandler handler = go.AddComponent<vp_PlayerEventHandler>();
		go.AddComponent<vp_FPController>();
		vp_FPInput input = go.AddComponent<vp_FPInput>();
		go.AddComponent<vp_FPWeaponHandler>().StartWeapon = 1;
		go.AddComponent<vp_FPPlayerDamageHandler>();
		PlayerScript ps = go.AddComponent<PlayerScript>();
		ps.m_Player = handler;
		ps.inputScript = input;
		ps.weapons[0].have = true;

		GameObject cam = Wiring.Child(go, "Camera");
		cam.tag = "MainCamera";
		cam.transform.localPosition = new Vector3(0f, 1.6f, 0f);
		cam.AddComponent<Camera>();
		cam.AddComponent<vp_FPCamera>();
		cam.AddComponent<SENaturalBloomAndDirtyLens>();
		cam.AddComponent<SSAOPro>();
		cam.AddComponent<AmplifyMotionEffect>();
		cam.AddComponent<Antialiasing>();
		ps.cameraTr = cam.transform;

		GameObject explosion = Prefab<DestroyAfter>("Explosion").gameObject;
		explosion.GetComponent<DestroyAfter>().timeD = 2f;
		GameObject energyBall = Ball(5, 2f);

		ps.WeaponShooters = new vp_WeaponShooter[6];
		for (int i = 0; i < 6; i++)
		{
			GameObject w = Wiring.Child(cam, ps.weapons[i].name);
			vp_FPWeaponShooter s = w.AddComponent<vp_FPWeaponShooter>();
			s.ProjectileFiringRate = rates[i];
			s.ProjectileTapFiringRate = tapRates[i];
			s.ProjectileCount = rays[i];
			GameObject model = Model(w, ps.weapons[i].name + "(Clone)").gameObject;
			model.AddComponent<Animation>();
			s.ProjectileSpawnPoint = Wiring.Child(model, "spawn").transform;
			s.ProjectileSpawnPoint.localPosition = new Vector3(0f, -0.1f, 0.5f);
			Wiring.Add<ParticleSystem>(model, "Explosion");
			for (int m = 0; m < modes[i].Length; m++)
			{
				SecondaryFireMode f = (SecondaryFireMode)w.AddComponent(modes[i][m]);
				f.cooldown = cooldowns[i][m];
				f.secondaryUpgrades = new bool[2];
				f.enabled = false;
			}
			ps.WeaponShooters[i] = s;
		}
		ps.wm = ps.WeaponShooters[0].GetComponentInChildren<WeaponModelGraphicsControl>();

		// Thrown and launched projectiles, the energy gun's own shooter and the modes' prefabs.
		ps.WeaponShooters[2].ProjectilePrefab = Prefab<vp_Grenade>("Dynamite").gameObject;
		ps.WeaponShooters[2].ProjectilePrefab.GetComponent<vp_Grenade>().Explosion = Blast(2, 5f);
		GrenadeGL gl = Prefab<GrenadeGL>("Grenade");
		gl.explosion = Blast(4, 4f);
		gl.slowZone = Prefab<SubdualGrenadeSlowZone>("SlowZone").gameObject;
		gl.slowZone.AddComponent<DestroyAfter>().timeD = 6f;
		ps.WeaponShooters[4].ProjectilePrefab = gl.gameObject;
		EnergyGunShooter eg = ps.WeaponShooters[5].gameObject.AddComponent<EnergyGunShooter>();
		eg.m_Player = handler;
		eg.projectile = energyBall;
		eg.spawnPoint = ps.WeaponShooters[5].ProjectileSpawnPoint;
		eg.muzzle = ps.WeaponShooters[5].GetComponentInChildren<ParticleSystem>();
		ShotgunRage rage = ps.WeaponShooters[1].GetComponent<ShotgunRage>();
		rage.shotgunFireBlast = Wiring.Child(rage.gameObject, "FireBlastPlace").transform;
		rage.shotguFIreBlastGo = explosion;
		ps.WeaponShooters[2].GetComponent<DynamiteRage>().fire = EngineHost.CreatePrefab("Fire");
		MP40Haste volley = ps.WeaponShooters[3].GetComponent<MP40Haste>();
		volley.projectile = Ball(3, 1f);
		volley.spawnPoint = ps.WeaponShooters[3].ProjectileSpawnPoint;
		SimpleProjectile sphere = Prefab<SimpleProjectile>("EnergySphere");
		sphere.explosion = Blast(5, 4f);
		sphere.gameObject.AddComponent<SphereCollider>().isTrigger = true;
		ps.WeaponShooters[5].GetComponent<EnergyGunHaste>().sphere = sphere.gameObject;
		ps.effects = new[] {explosion};

		// Sounds: abilities 0 rage charge loop, 1 subdual, 3-4 melee swing, 5-6 melee hit.
		ps.abilitiesAudio = go.AddComponent<AudioSource>();
		ps.abilitiesSounds = Clips("ability", 7);
		ps.hurtSounds = Clips("hurt", 3);
		ps.jumpSounds = Clips("jump", 2);
		ps.oneLiners = Clips("oneLiner", 5);
		ps.deathSound = Clips("death", 1)[0];
		return ps;
	}

	/// <summary>
	/// A weapon model whose graphics follow the fire mode: standard, rage, haste, subdual (one object, renderer and light each).
	/// </summary>
	public static WeaponModelGraphicsControl Model(GameObject parent, string name)
	{
		WeaponModelGraphicsControl m = Wiring.Add<WeaponModelGraphicsControl>(parent, name);
		LevelRig.Arrays(m, "standartGraphics 1 rageGraphics 1 HasteGraphics 1 SubdualGraphics 1 rageRenders 1 hasteRenders 1 subdualRenders 1 lights 3 materials 3");
		m.ActivateGraphicsMode(-1);
		return m;
	}

	/// <summary>
	/// An explosion prefab that hurts what is within radius by the damage of the weapon in slot.
	/// </summary>
	static GameObject Blast(int slot, float radius)
	{
		vp_Explosion e = Prefab<vp_Explosion>("Explosion" + slot);
		e.WeaponSlot = slot;
		e.Radius = radius;
		e.gameObject.AddComponent<DestroyAfter>().timeD = 2f;
		return e.gameObject;
	}

	static GameObject Ball(int slot, float radius)
	{
		EnergyProjectile p = Prefab<EnergyProjectile>("EnergyProjectile" + slot);
		p.explosion = Blast(slot, radius);
		return p.gameObject;
	}

	static T Prefab<T>(string name) where T : Component
	{
		return EngineHost.CreatePrefab(name).AddComponent<T>();
	}

	static AudioClip[] Clips(string name, int n)
	{
		AudioClip[] a = new AudioClip[n];
		for (int i = 0; i < n; i++) a[i] = AudioClip.Create(name + i, 44100, 1, 44100, false);
		return a;
	}
}
