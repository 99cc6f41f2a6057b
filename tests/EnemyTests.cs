using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Enemy groups: each enemy, 10 m ahead of the player in an arena, notices the player and closes in or attacks.
/// </summary>
public class EnemyTests : MenuTest
{
	BaseEnemy enemy;

	/// <summary>
	/// The player's health after the enemy of class cls fought for the given seconds.
	/// </summary>
	float Fight(string cls, float seconds = 10f)
	{
		EngineHost.RegisterScene(-1, "Arena", () => EnemyPrefabs.Arena(cls));
		EngineHost.Reset();
		EngineHost.LoadScene("Arena");
		enemy = Object.FindObjectOfType<BaseEnemy>();
		Play("wait " + seconds);
		Assert.DoesNotContain("Exception", Out.ToString());
		return Health();
	}

	static float Health()
	{
		return PlayerScript.instance.m_Player.Health.Get();
	}

	float Distance()
	{
		return Vector3.Distance(enemy.transform.position, PlayerScript.instance.transform.position);
	}

	/// <summary>
	/// Plays 10 s in steps of 0.1 s, calling look after each step.
	/// </summary>
	void Watch(Action look)
	{
		for (int i = 0; i < 100; i++)
		{
			Play("wait 0.1");
			look();
		}
	}

	/// <summary>
	/// Fights up to 30 s, the fightPositions 10 m from the player at -60, -20, 20 and 60 degrees and lift m high; true when
	/// a Projectile flew, the enemy came within 1.5 m (across the ground) of one of its fightPositions, hovering when they are lifted,
	/// and the player was hurt.
	/// </summary>
	bool ShootsFromFightPosition(string cls, float lift)
	{
		Fight(cls, 0f);
		Transform[] fp = (Transform[])enemy.GetType().GetField("fightPositions").GetValue(enemy);
		for (int i = 0; i < 4; i++) fp[i].position = Quaternion.Euler(0f, i * 40f - 60f, 0f) * new Vector3(0f, lift, 10f);
		bool shot = false, posed = false;
		for (int i = 0; i < 300 && !(shot && posed && Health() < 100f); i++)
		{
			Play("wait 0.1");
			shot |= Object.FindObjectOfType<Projectile>();
			Vector3 e = enemy.transform.position;
			foreach (Transform p in fp) posed |= Vector3.Distance(new Vector3(p.position.x, 0f, p.position.z), new Vector3(e.x, 0f, e.z)) < 1.5f && e.y > lift - 1.5f;
		}
		return shot && posed && Health() < 100f;
	}

	/// <summary>
	/// Kills the enemy: its death reaches LevelManagerBase.EnemyDied, which drops energy.
	/// </summary>
	void DeathDropsEnergy()
	{
		Assert.False(Active("EnergyDrop(Clone)"));
		enemy.Damage(1000f);
		Play("wait 0.1");
		Assert.True(Active("EnergyDrop(Clone)"));
	}

	[Fact]
	public void DogChasesAndBites()
	{
		Assert.True(Fight("DogAi") < 100f);
		// It stops short of the player, by its own (the only) agent's stopping distance.
		Assert.InRange(Distance(), 0.9f, 4f);
		// Dead, it falls as a ragdoll: its animator stays off.
		enemy.Damage(1000f);
		Play("wait 0.5");
		Assert.True(enemy.isDead && !enemy.anim.enabled);
		foreach (string c in new[] {"DogAi", "BruteSoldierAi", "BullAi"}) Assert.Single(EnemyPrefabs.Get(c).GetComponents<UnityEngine.AI.NavMeshAgent>());
	}

	[Fact]
	public void BullChargesAndItsDeathIsReported()
	{
		Assert.True(Fight("BullAi") < 100f);
		DeathDropsEnergy();
	}

	/// <summary>
	/// A wall at z 5 between bull and player: the charge stops at it, and the bull pauses there.
	/// </summary>
	[Fact]
	public void BullStopsAtWall()
	{
		Fight("BullAi", 0f);
		BoxCollider wall = new GameObject("Wall").AddComponent<BoxCollider>();
		wall.size = new Vector3(10f, 4f, 0.4f);
		wall.transform.position = new Vector3(0f, 2f, 5f);
		enemy.OnAggro();
		Play("wait 0.3");
		BullAi bull = (BullAi)enemy;
		Assert.True(bull.isCharging);
		Play("wait 1.5");
		Assert.True(bull.isCharging && bull.chargeSpeed == 0f && bull.transform.position.z > 5.5f);
		Assert.Equal(100f, Health());
	}

	[Theory]
	[InlineData("MeleeSoldierAi")]
	[InlineData("AssassinAI")]
	[InlineData("Teethy")]
	[InlineData("NaziRider")]
	public void CloseCombatClosesInAndStrikes(string cls)
	{
		Assert.True(Fight(cls) < 100f);
		Assert.True(Distance() < 4f);
	}

	/// <summary>
	/// A melee soldier at the player stays about its radius away from it, where the revolver and a melee strike reach it, and the
	/// player walking into it stops at it.
	/// </summary>
	[Fact]
	public void EnemyAtThePlayerStaysOutsideAndIsHit()
	{
		Fight("MeleeSoldierAi", 0f);
		PlayerScript.instance.invincible = true;
		float least = 10f;
		Watch(() => least = Mathf.Min(least, Distance()));
		Assert.True(least >= 0.9f);
		Vector3 body = enemy.transform.position + Vector3.up * 1.2f;
		float hp = enemy.health;
		Play(BossAndHazardTests.Look(body), "key Mouse0");
		Assert.True(enemy.health < hp);
		hp = enemy.health;
		Play(BossAndHazardTests.Look(enemy.transform.position + Vector3.up * 1.2f), "key F", "wait 0.3");
		Assert.True(enemy.health < hp);
		Transform player = PlayerScript.instance.transform;
		Vector3 ahead = enemy.transform.position - player.position;
		ahead.y = 0f;
		Play(BossAndHazardTests.Look(enemy.transform.position + Vector3.up * 1.6f), "hold W 1");
		Assert.True(Vector3.Dot(enemy.transform.position - player.position, ahead.normalized) > 0.7f);
	}

	/// <summary>
	/// Facing the player, the shield (no "Enemy") takes what a shot from the player's side meets, the player's revolver shot hurting
	/// it alone; broken (by a grenade's blast, which hurts its wielder once), it is gone, the wielder's animator knows "noShield",
	/// it slows to 3.5, and the shot meets its body. The soldier blocks (animator "blocking") while aimed at, and no more once it breaks.
	/// </summary>
	[Theory]
	[InlineData("ShielderMeleeAI")]
	[InlineData("ShielderSoldierAi")]
	public void ShieldBlocksUntilItBreaks(string cls)
	{
		Assert.True(Fight(cls) < 100f);
		GameObject shield = (GameObject)enemy.GetType().GetField("shieldGo").GetValue(enemy);
		Func<GameObject> shot = () =>
		{
			Vector3 to = PlayerScript.instance.transform.position - enemy.transform.position;
			to.y = 0f;
			RaycastHit hit;
			Physics.Raycast(enemy.transform.position + Vector3.up * 1.2f + to.normalized * 1.5f, -to, out hit, 3f);
			return hit.collider.gameObject;
		};
		Assert.Same(shield, shot());
		Assert.False(enemy.anim.GetBool("noShield"));
		Assert.Equal(enemy is ShielderSoldierAi, enemy.anim.GetBool("blocking"));
		float hp = enemy.health;
		Play(BossAndHazardTests.Look(shield.transform.position), "key Mouse0");
		Assert.True(enemy.health == hp && shield.GetComponent<ShieldCollider>().health == 25.5f && !shield.CompareTag("Enemy"));
		Object.Instantiate(PlayerScript.instance.WeaponShooters[4].ProjectilePrefab.GetComponent<GrenadeGL>().explosion, shield.transform.position, Quaternion.identity);
		Play("wait 0.1");
		Assert.True(!shield.activeSelf && enemy.health == hp - 35f);
		Assert.True(enemy.anim.GetBool("noShield") && !enemy.anim.GetBool("blocking"));
		Assert.Equal(3.5f, enemy._agent.speed);
		Assert.NotNull(shot().GetComponent<Bodypart>());
	}

	[Fact]
	public void BruteLeapsAndSmashes()
	{
		Fight("BruteSoldierAi", 0f);
		enemy.OnAggro();
		// The player keeps 8.5 m away, inside the 6 to 10 m leap window, until the brute leaps.
		Transform player = PlayerScript.instance.transform;
		float top = 0f, leapAt = 0f, hurtAt = 0f;
		bool leapt = false;
		Watch(() =>
		{
			if (!leapt) leapAt = Time.time;
			if (hurtAt == 0f && Health() < 100f) hurtAt = Time.time;
			leapt |= !enemy._agent.enabled;
			if (!leapt && Distance() < 7f) player.position = enemy.transform.position + (player.position - enemy.transform.position).normalized * 8.5f;
			if (leapt) top = Mathf.Max(top, enemy.transform.position.y);
		});
		Assert.True(leapt && top > 0.5f);
		Assert.True(Health() < 100f);
		// Its blast comes on landing, before the leap's 2 s limit.
		Assert.InRange(hurtAt - leapAt, 0.1f, 1.8f);
		Assert.True(Distance() < 5f);
	}

	[Theory]
	[InlineData("ShooterSoldierAi")]
	[InlineData("AlienDaemon")]
	[InlineData("ShooterRocketFlyer")]
	public void RangedSoldiersTakeFightPositionsAndFire(string cls)
	{
		Assert.True(ShootsFromFightPosition(cls, 0f));
	}

	[Theory]
	[InlineData("InsectFlying")]
	[InlineData("AlienEye")]
	[InlineData("NaziDrone")]
	public void HoveringShootersShoot(string cls)
	{
		Assert.True(ShootsFromFightPosition(cls, 3f));
		DeathDropsEnergy();
	}

	/// <summary>
	/// With no fight position to take (all within 7 m of the player), the drone holds still, and its animator does not move it.
	/// </summary>
	[Fact]
	public void DroneWithoutFightPositionHoldsStill()
	{
		Fight("NaziDrone", 0f);
		foreach (Transform p in ((NaziDrone)enemy).fightPositions) p.position = new Vector3(0f, 3f, 3f);
		Vector3 at = enemy.transform.position;
		Play("wait 5");
		Assert.Equal(at, enemy.transform.position);
		Assert.False(enemy.anim.GetBool("move"));
	}

	/// <summary>
	/// The scorpion bursts from the ground, the spider comes at once; both close in and strike. Then the player backs off
	/// and keeps 25 m away: the scorpion sprays a slime zone on them, the spider fires its laser, and both burn.
	/// </summary>
	[Theory]
	[InlineData("InsectScorpion")]
	[InlineData("AlienSpider")]
	public void ScorpionAndSpiderStrikeThenShootFromRange(string cls)
	{
		Fight(cls, 0f);
		InsectScorpion scorpion = enemy as InsectScorpion;
		if (scorpion)
		{
			scorpion.GroundBlast();
			Play("wait 0.5");
			Assert.True(enemy.transform.position.y < -0.5f);
		}
		for (int i = 0; i < 100 && PlayerScript.instance.m_Player.Health.Get() == 100f; i++) Play("wait 0.1");
		float hp = PlayerScript.instance.m_Player.Health.Get();
		Assert.True(hp < 100f);
		Assert.True(Distance() < 4f);
		bool shot = false;
		for (int i = 0; i < 250 && !shot; i++)
		{
			Vector3 away = PlayerScript.instance.transform.position - enemy.transform.position;
			away.y = 0f;
			if (away.magnitude < 15f) PlayerScript.instance.transform.position = enemy.transform.position + away.normalized * 25f;
			Play("wait 0.1");
			shot = scorpion ? scorpion.slimeDamageCollider.enabled : ((AlienSpider)enemy).laserGo.activeSelf;
		}
		Assert.True(shot);
		Play("wait 1");
		Assert.True(PlayerScript.instance.m_Player.Health.Get() < hp);
	}

	/// <summary>
	/// A scorpion killed while it aims its slime (the player kept 12 to 40 m away) sprays none: the slime zone never burns.
	/// </summary>
	[Fact]
	public void ScorpionKilledWhileAimingSpraysNoSlime()
	{
		Fight("InsectScorpion", 0f);
		Transform player = PlayerScript.instance.transform;
		for (int i = 0; i < 200 && !enemy.anim.GetBool("Shoot"); i++)
		{
			Vector3 away = player.position - enemy.transform.position;
			away.y = 0f;
			if (away.magnitude < 15f) player.position = enemy.transform.position + away.normalized * 20f;
			Play("wait 0.1");
		}
		Assert.True(enemy.anim.GetBool("Shoot"));
		enemy.Damage(1000f);
		bool burnt = false;
		for (int i = 0; i < 50; i++)
		{
			Play("wait 0.1");
			burnt |= ((InsectScorpion)enemy).slimeDamageCollider.enabled;
		}
		Assert.False(burnt);
	}
}
