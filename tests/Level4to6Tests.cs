using System.Linq;
using UnityEngine;
using Xunit;

public class Level4to6Tests : MenuTest
{
	static LevelManagerBase M { get { return LevelManagerBase.instance; } }
	static PlayerScript P { get { return PlayerScript.instance; } }

	void Has(params string[] s)
	{
		foreach (string x in s) Assert.Contains(x, Out.ToString());
		Assert.DoesNotContain("Exception", Out.ToString());
	}

	/// <summary>
	/// Walks for the given seconds (5 m a second), then shoots what stands in the way: the wave's enemies as they appear
	/// until the wave ends, and the others given.
	/// </summary>
	void Walk(float seconds, int wave = -1, params BaseEnemy[] also)
	{
		Play("hold W " + seconds);
		foreach (BaseEnemy e in also) if (e) e.Damage(5000f);
		for (int i = 0; wave >= 0 && M.wavesDatabase[wave].currentSubWave < M.wavesDatabase[wave].subWaves.Length && i < 60; i++)
		{
			Play("wait 0.5");
			foreach (BaseEnemy e in M.wavesDatabase[wave].currentEnemies.ToArray()) e.Damage(5000f);
		}
	}

	static T[] All<T>() where T : Object { return Object.FindObjectsOfType<T>(); }

	[Fact]
	public void Job2_TriggerVolumes()
	{
		Load(4);
		Play("hold W 2.2");
		Has("[hud] Checkpoint saved!");
		Assert.Equal("Autosave4-1", PlayerPrefs.GetString("LastSave"));
		Assert.False(Active("Trigger3"));
		Assert.False(Active("ShooterSoldierAi(Clone)") && All<DogAi>().Length > 0);
		Play("hold W 3.6");
		Assert.Single(All<DogAi>());
		Load(4);
		Play("hold A 1.6");
		Assert.True(P.transform.position.y > 0.5f && Active("JumpPad"));
		Play("hold A 4.5", "wait 1");
		Assert.True(P.m_Player.Dead.Active && Active("panel4"));
		Load(5);
		Play("hold W 3.5");
		Assert.True(Active("Floor2"));
		Play("hold W 4.5");
		Assert.False(Active("Floor2"));
		Has();
	}

	[Fact]
	public void Job3_WaveWithSubWavesOpensTheBunkerDoor()
	{
		Load(4);
		Level4Manager m = (Level4Manager)M;
		Assert.True(m.endBunkerDoor.isLocked);
		Walk(4.2f, 0);
		Assert.Equal(2, m.wavesDatabase[0].currentSubWave);
		Assert.False(m.endBunkerDoor.isLocked);
		Has("[achievement] WAVE1_4");
	}

	[Fact]
	public void Job4_EnemyDeathDrops()
	{
		Load(4);
		P.m_Player.Health.Set(10f);
		P.weapons[0].ammoTotal = 0;
		P.weapons[1].ammoTotal = 0;
		M.magicKoefficent = 4f;
		M.stageEnemies[0].Damage(5000f);
		Play("wait 0.5");
		string[] drops = All<Pickup>().Select(p => p.name).ToArray();
		Assert.Contains("EnergyDrop(Clone)", drops);
		Assert.True(drops.Count(n => n == "HealthDrop(Clone)") >= 3);
		Assert.Contains("AmmoDrop0(Clone)", drops);
		Assert.DoesNotContain("AmmoDrop1(Clone)", drops);
		Has();
	}

	[Fact]
	public void Job13_Level4FromStartToStats()
	{
		Load(4, true);
		Walk(4.2f, 0, M.stageEnemies[0], M.stageEnemies[1]);
		Walk(2f, -1, M.stageEnemies[2], M.stageEnemies[3]);
		Walk(4.5f);
		Play("wait 1.5");
		Has("[label] enemiesKilledLabel: 7/7", "[label] secretsFoundLabel: 0/5", "[achievement] LEVEL4");
		Play("click OnNextLevel", "wait 1", "wait 0.2");
		Has("[scene] 5 Level5");
	}

	[Fact]
	public void Job13_Level5LiftDescentToStats()
	{
		Load(5, true);
		Level5Manager m = (Level5Manager)M;
		Walk(1f, -1, M.stageEnemies);
		Assert.Equal("Autosave5-1", PlayerPrefs.GetString("LastSave"));
		Play("hold W 1.4", "wait 20");
		Walk(1.4f);
		Play("hold W 0.6");
		Assert.True(m.levelDoors[0].isLocked);
		Has("[hud] The door is locked");
		Walk(0.1f, 0);
		Assert.False(m.levelDoors[0].isLocked);
		Walk(2.8f, 1);
		Walk(1.4f);
		Assert.Equal("Autosave5-3", PlayerPrefs.GetString("LastSave"));
		Play("hold W 1.4", "wait 20");
		Walk(1.4f, 2);
		Walk(1.4f);
		Play("hold W 1.4", "wait 40");
		Walk(1.4f);
		Play("wait 1.5");
		Has("[label] enemiesKilledLabel: 9/9", "[achievement] WAVE3_5", "[achievement] LEVEL5");
	}

	/// <summary>
	/// The generators down, the second saving checkpoint 5 before door 4: continued from it after a death, door 4 lets the player on.
	/// </summary>
	[Fact]
	public void Level6GeneratorsCheckpointKeepsDoor4Open()
	{
		Load(6);
		foreach (Level6Generator g in All<Level6Generator>().OrderBy(g => -g.number)) g.Damage(20f);
		P.SendMessage("Damage", 500f);
		Play("wait 1", "click OnContinueFromLastCheckpoint", "wait 1", "hold W 1.5");
		Assert.False(((Level6Manager)M).levelDoors[4].isLocked);
		Assert.DoesNotContain("The door is locked", Out.ToString());
	}

	[Fact]
	public void Job13_Level6TempleBossToStats()
	{
		Load(6, true);
		Level6Manager m = (Level6Manager)M;
		Walk(1f, 0);
		Walk(2f);
		MusicManager mm = MusicManager.instance;
		Assert.True(m.levelDoors[2].isLocked && !mm.drums.start && mm.rockFast.med && !mm.rockFast.soft && !mm.rockFast.forte);
		Walk(0f, 1);
		Walk(4f);
		Assert.True(P.weapons[3].have && !P.weapons[4].have);
		Play("wait 2");
		Walk(0.1f, -1, All<BruteSoldierAi>());
		foreach (Level6Generator g in All<Level6Generator>()) g.Damage(20f);
		Assert.False(m.levelDoors[4].isLocked);
		Walk(3f, 2);
		for (int i = 0; i < 150; i++)
		{
			Play("wait 0.5");
			foreach (BaseEnemy e in m.tubeTeethies) if (e.enabled && !e.isDead) e.Damage(5000f);
		}
		Assert.True(m.tubeTeethies.All(e => e.isDead && !e.enabled));
		Walk(1f, 3);
		Walk(2f);
		Assert.False(m.allGos[0].activeSelf);
		Walk(1f);
		Assert.True(P.weapons[4].have);
		Play("wait 13");
		m.boss.Damage(100000f);
		Play("wait 10.5");
		Walk(6.2f);
		Play("wait 1.5");
		Assert.True(P.weapons[5].have);
		Has("[achievement] BOSSFUHRER", "[label] enemiesKilledLabel: 8/8", "[achievement] LEVEL6");
	}
}
