using UnityEngine;
using Xunit;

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
		return PlayerScript.instance.m_Player.Health.Get();
	}

	float Distance()
	{
		return Vector3.Distance(enemy.transform.position, PlayerScript.instance.transform.position);
	}

	[Fact]
	public void DogChasesAndBites()
	{
		Assert.True(Fight("DogAi") < 100f);
		Assert.True(Distance() < 4f);
	}

	[Fact]
	public void BullCharges()
	{
		Assert.True(Fight("BullAi") < 100f);
	}

	[Theory]
	[InlineData("MeleeSoldierAi")]
	[InlineData("AssassinAI")]
	[InlineData("Teethy")]
	[InlineData("NaziRider")]
	public void CloseCombatStrikes(string cls)
	{
		Assert.True(Fight(cls) < 100f);
	}

	[Theory]
	[InlineData("ShielderMeleeAI")]
	[InlineData("ShielderSoldierAi")]
	public void ShieldEnemiesAttack(string cls)
	{
		Assert.True(Fight(cls) < 100f);
	}

	[Fact]
	public void BruteSmashes()
	{
		Assert.True(Fight("BruteSoldierAi") < 100f);
		Assert.True(Distance() < 5f);
	}

	[Theory]
	[InlineData("ShooterSoldierAi")]
	[InlineData("AlienDaemon")]
	public void RangedSoldiersFireVolleys(string cls)
	{
		Assert.True(Fight(cls) < 100f);
	}

	[Theory]
	[InlineData("InsectFlying")]
	[InlineData("AlienEye")]
	[InlineData("NaziDrone")]
	public void HoveringShootersShoot(string cls)
	{
		Assert.True(Fight(cls) < 100f);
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
}
