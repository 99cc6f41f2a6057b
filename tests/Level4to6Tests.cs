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
		P.transform.position = new Vector3(0f, -34.67f, -7f);
		Play("hold S 1");
		Assert.True(Active("Floor2"));
		Play("hold W 1.5");
		Assert.False(Active("Floor2"));
		Has();
	}

	/// <summary>
	/// Continued from the last checkpoint (3), the way on still meets the wave that opens the bunker door.
	/// </summary>
	[Fact]
	public void Job3_WaveWithSubWavesOpensTheBunkerDoor()
	{
		Load(4);
		Play("hold W 5.1");
		Assert.Equal("Autosave4-3", PlayerPrefs.GetString("LastSave"));
		P.SendMessage("Damage", 500f);
		Play("wait 1", "click OnContinueFromLastCheckpoint", "wait 1");
		Level4Manager m = (Level4Manager)M;
		Assert.True(m.endBunkerDoor.isLocked);
		Walk(1.2f, 0);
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

	/// <summary>
	/// Level 4's intro plays out of the first camp's sight; the second camp's drone, woken by the alarm, hovers and shoots.
	/// </summary>
	[Fact]
	public void Job14_IntroOutOfCampSightAndDrone()
	{
		Load(4);
		Level4Manager m = (Level4Manager)M;
		M.StartCutscene();
		Play("wait 8");
		Assert.True(m.firstCampEnemies.All(e => !e.GetComponent<BaseEnemy>().aggro) && P.m_Player.Health.Get() == 100f);
		P.transform.position = new Vector3(0f, 0f, 26f);
		Play("hold W 0.5");
		foreach (GameObject e in m.secondCampEnemies.ToArray()) if (!e.GetComponent<NaziDrone>()) e.GetComponent<BaseEnemy>().Damage(5000f);
		NaziDrone d = All<NaziDrone>()[0];
		Play("wait 6");
		Assert.True(d.aggro && d.transform.position.y == 3f && P.m_Player.Health.Get() < 100f);
	}

	[Fact]
	public void Job13_Level4FromStartToStats()
	{
		Load(4, true);
		Walk(4.2f, -1, M.stageEnemies[0], M.stageEnemies[1]);
		Walk(2f, 0, M.stageEnemies.Skip(2).ToArray());
		Walk(4.5f);
		Play("wait 1.5");
		Has("[label] enemiesKilledLabel: 9/9", "[label] secretsFoundLabel: 0/5", "[achievement] LEVEL4");
		Play("click OnNextLevel", "wait 1", "wait 0.2");
		Has("[scene] 5 Level5");
	}

	/// <summary>
	/// Level 5 along its floors: the lift carries the player down to each stop (the map's floor page follows the height);
	/// turning round (mouse 36 0) at each floor, the player walks back to the lift; the rock music stops before the end.
	/// </summary>
	[Fact]
	public void Job13_Level5LiftDescentToStats()
	{
		Load(5, true);
		Level5Manager m = (Level5Manager)M;
		GameObject[] map = InterfaceController.instance.level5MapParts;
		Walk(1f, -1, M.stageEnemies);
		Assert.Equal("Autosave5-1", PlayerPrefs.GetString("LastSave"));
		Assert.True(map[0].activeSelf);
		Play("mouse 36 0", "hold W 5", "wait 20");
		Assert.Equal(-34.67f, P.transform.position.y, 1);
		Assert.True(map[1].activeSelf && !map[0].activeSelf);
		Play("mouse 36 0");
		Walk(2f);
		Play("hold W 0.6");
		Assert.True(m.levelDoors[0].isLocked && P.transform.position.z < 21.5f);
		Has("[hud] The door is locked");
		Walk(0.1f, 0);
		Assert.False(m.levelDoors[0].isLocked);
		// An unlocked door opens as the player comes again: back off, then through.
		Play("hold S 0.6");
		Walk(3.2f, 1);
		Assert.Contains(m.wavesDatabase[1].enemies, e => e.GetComponent<ShooterRocketFlyer>());
		Play("hold S 0.6");
		Walk(2f);
		Assert.Equal("Autosave5-3", PlayerPrefs.GetString("LastSave"));
		Play("mouse 36 0", "hold W 6.2", "wait 20", "mouse 36 0");
		Assert.True(map[2].activeSelf);
		Walk(2f, 2);
		Play("hold S 0.6");
		Walk(2f);
		Play("mouse 36 0", "hold W 3.4", "wait 40", "mouse 36 0");
		Assert.True(map[3].activeSelf && !MusicManager.instance.rockFast.stop_music);
		Walk(2.5f);
		Play("wait 1.5");
		Assert.True(MusicManager.instance.rockFast.stop_music);
		Has("[label] enemiesKilledLabel: 10/10", "[achievement] WAVE3_5", "[achievement] LEVEL5");
	}

	/// <summary>
	/// Each rock player on level 5, where the way to the end presses rock_180's Stop: played, stopped, and played again by a mood button.
	/// </summary>
	[Fact]
	public void RockPlayersPlayAgainAfterStop()
	{
		Load(5);
		foreach (System.Type t in new[] {typeof(rock_100), typeof(rock_120), typeof(rock_180), typeof(rock_A_135), typeof(rock_B_135)})
		{
			GameObject go = new GameObject(t.Name);
			dynamic r = go.AddComponent(t);
			r.rock_mixer = MusicManager.instance.rockFast.rock_mixer;
			r.Med_onClick();
			Play("wait 3");
			r.Stop_onClick();
			Play("wait 3");
			r.Soft_onClick();
			Play("wait 3");
			Assert.True(r.soft && go.GetComponents<AudioSource>().Any(a => a.isPlaying), t.Name);
		}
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

	/// <summary>
	/// What should block holds: level 2's temple door and the walls beside it before the totems are taken; level 5's walls round
	/// the lift's shaft (floor 1 beside the lift) and beside the doors of floor 3, and its wave's trigger on the way to door 0.
	/// </summary>
	[Fact]
	public void DoorsAndWallsHoldTheWay()
	{
		Load(2);
		foreach (float x in new[] {0f, 10f})
		{
			P.transform.position = new Vector3(x, 0f, 26.8f);
			Play("hold W 1");
			Assert.True(P.transform.position.z < 27.5f);
		}
		Load(5);
		P.transform.position = new Vector3(-10f, -3.14f, -44f);
		Play("hold S 1");
		Assert.True(P.transform.position.z > -46f && P.transform.position.y > -3.2f);
		P.transform.position = new Vector3(10f, -67.77f, -39f);
		Play("hold W 1");
		Assert.True(P.transform.position.z < -37f);
		// Beside the door's line, the way to it still starts its wave and locks it.
		P.transform.position = new Vector3(6f, -34.67f, -44f);
		Play("hold W 1", "wait 2");
		Assert.True(((Level5Manager)M).levelDoors[0].isLocked && M.wavesDatabase[0].currentEnemies.Count > 0);
	}

	[Fact]
	public void Job13_Level6TempleBossToStats()
	{
		Load(6, true);
		Level6Manager m = (Level6Manager)M;
		// Each door locked while the player stood at it opens when the player comes again: back off, then through.
		Walk(1f, 0);
		Play("hold S 0.4");
		Walk(2.4f);
		MusicManager mm = MusicManager.instance;
		Assert.True(m.levelDoors[2].isLocked && !mm.drums.start && mm.rockFast.med && !mm.rockFast.soft && !mm.rockFast.forte);
		Walk(0f, 1);
		Play("hold S 0.4");
		Walk(4.4f);
		Assert.True(P.weapons[3].have && !P.weapons[4].have);
		Play("wait 2");
		Walk(0.1f, -1, All<BruteSoldierAi>());
		foreach (Level6Generator g in All<Level6Generator>()) g.Damage(20f);
		Assert.False(m.levelDoors[4].isLocked);
		Play("hold S 0.4");
		Walk(3.4f, 2);
		for (int i = 0; i < 150; i++)
		{
			Play("wait 0.5");
			foreach (BaseEnemy e in m.tubeTeethies) if (e.enabled && !e.isDead) e.Damage(5000f);
		}
		Assert.True(m.tubeTeethies.All(e => e.isDead && !e.enabled));
		Play("hold S 0.4");
		Walk(1.4f, 3);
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
