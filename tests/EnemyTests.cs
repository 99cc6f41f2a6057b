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
}
