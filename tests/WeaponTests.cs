using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 7 items 8, 10, 11: the player's weapons and fire modes against one ShooterSoldierAi (EnemyPrefabs.Arena),
/// fired through the player's hands (Mouse0 Attack, Mouse1 Secondary Attack, F Melee, Alpha1..6 weapons).
/// </summary>
public class WeaponTests : MenuTest
{
	BaseEnemy enemy;
	PlayerScript ps;
	List<BaseEnemy> wave;
	int shots;

	void OnMessage_FireActual() { shots++; }

	/// <summary>
	/// The arena with the enemy at (0, y, z) (y 0: the camera's line crosses the head, 0.3: the upper body, 1.2: a leg)
	/// in a wave of the level's manager; the player holds weapon slot.
	/// </summary>
	void Arena(int slot, float y = 0.3f, float z = 10f)
	{
		EngineHost.RegisterScene(-1, "WeaponArena", () => EnemyPrefabs.Arena("ShooterSoldierAi"));
		EngineHost.Reset();
		EngineHost.LoadScene("WeaponArena");
		EngineHost.Step();
		ps = PlayerScript.instance;
		ps.invincible = true;
		ps.m_Player.Register(this);
		enemy = UnityEngine.Object.FindObjectOfType<BaseEnemy>();
		enemy._agent.Warp(new Vector3(0f, y, z));
		// Held in place, so that the camera's line stays on it.
		enemy._agent.speed = 0f;
		((ShooterSoldierAi)enemy).dodgeSpeed = 0f;
		wave = new List<BaseEnemy> {enemy};
		LevelManagerBase.instance.wavesDatabase = new[] {new Wave {currentEnemies = wave, subWaves = new int[2]}};
		ps.weapons[slot].have = true;
		Play("wait 0.5", "key Alpha" + (slot + 1), "wait 0.3");
	}

	[Fact]
	public void EnemyTakesShotsMeleeAndDiesOnce()
	{
		Arena(0, 1.2f);
		Play("hold Mouse0 5.7");
		Assert.Equal(80f - 12 * 4.5f * 0.75f, enemy.health, 3);
		Assert.True(enemy.anim.GetBool("isHit") && Active("legGib"));
		Assert.Equal(2f, enemy.standartSpeed);
		enemy._agent.Warp(new Vector3(0f, 0f, 1.5f));
		Play("key F", "wait 0.3");
		Assert.Equal(29.5f, enemy.health, 3);
		enemy._agent.Warp(new Vector3(0f, 0f, 10f));
		Play("hold Mouse0 1.2");
		Assert.True(enemy.isDead && enemy.headShotDeath);
		Assert.Empty(wave);
		Assert.Equal(1, LevelManagerBase.instance.wavesDatabase[0].currentSubWave);
	}

	[Fact]
	public void HasteSphereBurstsOnAnEnemyAtTheMuzzle()
	{
		// Fired into the enemy's body: it touches it in the frame it appears, after its Start.
		Arena(5, 0.3f, 1.5f);
		ps.WeaponShooters[5].GetComponent<EnergyGunHaste>().enabled = true;
		ps.weapons[5].secondaryType = 1;
		float health = enemy.health;
		Play("wait 0.6", "key Mouse1");
		Assert.True(enemy.health < health && Active("Explosion5(Clone)"));
	}

	[Theory]
	[InlineData(0, 10f, 1, 4.5f, 0)]
	[InlineData(0, 10f, 1, 5.5f, 1)]
	[InlineData(1, 1.5f, 1, 20f, 0)]
	[InlineData(1, 1.5f, 1, 28f, 1)]
	[InlineData(2, 6f, 1, 20f, 0)]
	[InlineData(3, 10f, 1, 4f, 0)]
	[InlineData(3, 10f, 1, 7f, 2)]
	[InlineData(4, 10f, 1, 35f, 0)]
	[InlineData(5, 10f, 15, 50f, 0)]
	public void WeaponsSpendAmmoAndHurt(int slot, float z, int waste, float damage, int pumps)
	{
		Arena(slot, 0.3f, z);
		LevelManagerBase.instance.currentEnergy = 1000;
		if (slot > 0) Play("click OnNextWeapon");
		for (int i = 0; i < pumps; i++) Play("click OnPumpEnergyButton", "wait 0.3");
		int ammo = ps.weapons[slot].ammoTotal;
		float health = enemy.health;
		Play("key Mouse0", "wait 3");
		Assert.Equal(ammo - waste, ps.weapons[slot].ammoTotal);
		Assert.Equal(health - damage, enemy.health, 3);
	}

	/// <summary>
	/// Each fire mode without and with both of its upgrades: the HUD's cooldown (seconds the red sprite stays after
	/// the input, filled) and the upgrade's effect (a count, or seconds an effect lasts after the input).
	/// </summary>
	[Theory]
	[InlineData("RevolverRage", false, "hold Mouse1 1.1", 5f, "burn", 5f)]
	[InlineData("RevolverRage", false, "hold Mouse1 0.8", 0f, "burn", 0f)]
	[InlineData("RevolverRage", true, "hold Mouse1 0.8", 3f, "burn", 5f)]
	[InlineData("RevolverHaste", false, "key Mouse1", 8.9f, "shots", 6f)]
	[InlineData("RevolverHaste", true, "key Mouse1", 6.1f, "shots", 7f)]
	[InlineData("RevolverSubdual", false, "key Mouse1", 6f, "stun", 5f)]
	[InlineData("RevolverSubdual", true, "key Mouse1", 4f, "stun", 8f)]
	[InlineData("ShotgunRage", false, "hold Mouse1 1.3", 8f, "burn", 5f)]
	[InlineData("ShotgunRage", false, "hold Mouse1 0.8", 0f, "burn", 0f)]
	[InlineData("ShotgunRage", true, "hold Mouse1 0.8", 5f, "burn", 5f)]
	[InlineData("ShotgunHaste", false, "key Mouse1", 8.8f, "shots", 3f)]
	[InlineData("ShotgunHaste", true, "key Mouse1", 7.1f, "shots", 4f)]
	[InlineData("DynamiteRage", false, "key Mouse0", 0f, "fire", 8.5f)]
	[InlineData("DynamiteRage", true, "key Mouse0", 0f, "fire", 12.5f)]
	[InlineData("DynamiteSubdual", false, "key Mouse0", 0f, "pull", 4f)]
	[InlineData("DynamiteSubdual", true, "key Mouse0", 0f, "pull", 10f)]
	[InlineData("MP40Rage", false, "key Mouse1", 16f, "rage", 6f)]
	[InlineData("MP40Rage", true, "key Mouse1", 16f, "rage", 9f)]
	[InlineData("MP40Haste", false, "key Mouse1", 6.6f, "balls", 6f)]
	[InlineData("MP40Haste", true, "key Mouse1", 4.7f, "balls", 7f)]
	[InlineData("MP40Subdual", false, "key Mouse1|wait 7|key Mouse0", 8.9f, "slow", 0f)]
	[InlineData("MP40Subdual", true, "key Mouse1|wait 7|key Mouse0", 8.9f, "slow", 2f)]
	[InlineData("GrenadeLauncherHaste", false, "key Mouse1", 10.8f, "shots", 3f)]
	[InlineData("GrenadeLauncherHaste", true, "key Mouse1", 8.1f, "shots", 4f)]
	[InlineData("GrenadeLauncherSubdual", false, "key Mouse0", 0f, "zone", 5f)]
	[InlineData("GrenadeLauncherSubdual", true, "key Mouse0", 0f, "zone", 9f)]
	[InlineData("EnergyGunRage", false, "hold Mouse1 1", 3f, "cost", 30f)]
	[InlineData("EnergyGunRage", true, "hold Mouse1 1", 3f, "cost", 20f)]
	[InlineData("EnergyGunHaste", false, "key Mouse1", 8f, "balls", 1f)]
	[InlineData("EnergyGunHaste", true, "key Mouse1", 4f, "balls", 1f)]
	public void FireModesAndUpgrades(string mode, bool upgraded, string input, float cooldown, string effect, float value)
	{
		Type t = typeof(PlayerScript).Assembly.GetType(mode);
		int slot = mode.StartsWith("Revolver") ? 0 : mode.StartsWith("Shotgun") ? 1 : mode.StartsWith("Dynamite") ? 2 : mode.StartsWith("MP40") ? 3 : mode.StartsWith("Grenade") ? 4 : 5;
		Arena(slot, 0.3f, 5f);
		SecondaryFireMode m = (SecondaryFireMode)ps.WeaponShooters[slot].GetComponent(t);
		m.secondaryUpgrades = new[] {upgraded, upgraded};
		ps.weapons[slot].secondaryType = mode.EndsWith("Rage") ? 0 : mode.EndsWith("Haste") ? 1 : 2;
		m.enabled = true;
		Play("wait 0.6");
		int ammo = ps.weapons[slot].ammoTotal;
		Play(input.Split('|'));
		shots = mode.EndsWith("Haste") ? shots : 0;
		Func<float> measure = effect switch
		{
			"burn" or "slow" => () => (bool)typeof(BaseEnemy).GetField(effect == "burn" ? "burning" : "slowed", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(enemy) ? 1f : 0f,
			"stun" => () => enemy.isSubdued ? 1f : 0f,
			"rage" => () => ps.currentDamageModifier > 1f ? 1f : 0f,
			"fire" => () => Active("Fire(Clone)") ? 1f : 0f,
			"pull" => () => UnityEngine.Object.FindObjectOfType<SubdualGrenade>()?.radius ?? 0f,
			"zone" => () => UnityEngine.Object.FindObjectOfType<SubdualGrenadeSlowZone>() is SubdualGrenadeSlowZone z ? (float)typeof(SubdualGrenadeSlowZone).GetField("radius", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(z) : 0f,
			"balls" => () => UnityEngine.Object.FindObjectsOfType<EnergyProjectile>().Length + UnityEngine.Object.FindObjectsOfType<SimpleProjectile>().Length,
			"cost" => () => 200 - ps.weapons[slot].ammoTotal,
			_ => () => shots,
		};
		// Seconds after the input: the last frame the cooldown sprite shows / the effect lasts; the fill and the count reached.
		UISprite sprite = InterfaceController.instance.cooldownSprite;
		float start = Time.time, shown = 0f, lasts = 0f, fill = 0f, count = 0f;
		while (Time.time - start < 20f)
		{
			float v = measure();
			if (sprite.enabled) { shown = Time.time - start; fill = sprite.fillAmount; }
			if (v > 0f) lasts = Time.time - start;
			count = Mathf.Max(count, v);
			EngineHost.Step();
		}
		Assert.InRange(shown, cooldown - 0.5f, cooldown + 0.1f);
		Assert.True(cooldown == 0f || fill > 0.95f);
		// The haste bursts give shots back to their own weapon: revolver 3 of 6 (4 of 7), shotgun 1 of 3 (2 of 4).
		if (effect == "shots") Assert.Equal(ammo - shots + (slot == 0 ? (upgraded ? 4 : 3) : slot == 1 ? (upgraded ? 2 : 1) : 0), ps.weapons[slot].ammoTotal);
		Assert.InRange(effect == "burn" || effect == "stun" || effect == "slow" || effect == "rage" || effect == "fire" ? lasts : count, value - 0.5f, value + 0.5f);
	}
}
