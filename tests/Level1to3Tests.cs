using UnityEngine;
using Xunit;

public class Level1to3Tests : MenuTest
{
	static LevelManagerBase M { get { return LevelManagerBase.instance; } }
	static PlayerScript P { get { return PlayerScript.instance; } }

	/// <summary>
	/// Walks n zones ahead (5 m each), then shoots every wave enemy as it appears (and the given enemies once awake)
	/// until the wave ends and the seconds have passed.
	/// </summary>
	void Walk(int zones, int wave = -1, BaseEnemy[] also = null, float seconds = 0f)
	{
		Play("hold W " + zones);
		for (int i = 0; i < 90 && (wave >= 0 && M.wavesDatabase[wave].currentSubWave < M.wavesDatabase[wave].subWaves.Length || i < seconds * 2); i++)
		{
			Play("wait 0.5");
			foreach (Wave w in M.wavesDatabase) foreach (BaseEnemy e in w.currentEnemies.ToArray()) e.Damage(5000f);
			foreach (BaseEnemy e in also ?? new BaseEnemy[0]) if (e && e.enabled && !e.isDead) e.Damage(5000f);
		}
	}

	/// <summary>
	/// Walks the last zones to the end of level n: the stats screen (after the given autosave, if any) with `killed` enemies, the level's achievement.
	/// </summary>
	void End(int zones, int n, string save, string killed)
	{
		Walk(zones);
		Play("wait 1.5");
		Assert.True((save == null || PlayerPrefs.HasKey(save)) && InterfaceController.instance.levelEnded);
		Assert.Contains("[label] enemiesKilledLabel: " + killed, Out.ToString());
		Assert.Contains("LEVEL" + n, SteamManager.Unlocked);
	}

	[Fact]
	public void Job1_NewCampaignStartsLevel1WithDifficultyAndIntro()
	{
		Play("click OnStageSelect", "click NextDifficulty", "click OnStartNewCampaign", "wait 2", "click StartAlready", "wait 5");
		Assert.Contains("[scene] 1 Level1", Out.ToString());
		Assert.Equal(2, M.currentDifficulty);
		Assert.Contains("[label] voiceText: Get up, Void Walker. We met at last.", Out.ToString());
	}

	[Fact]
	public void Job1_CheckpointChosenInLoadMenuRestoresPlayer()
	{
		Load(1);
		P.m_Player.Health.Set(70f);
		Play("hold W 3");
		Assert.True(PlayerPrefs.HasKey("Autosave1-1"));
		int ammo = P.weapons[0].ammoTotal;
		Load(0);
		Play("click OnLoadMenu", "click OnChooseSave 0", "click ConfirmLoad", "wait 2", "click StartAlready", "wait 0.5");
		Assert.Contains("[scene] 1 Level1", Out.ToString());
		Assert.Equal(16f, P.transform.position.z, 1);
		Assert.Equal(70f, P.m_Player.Health.Get());
		// Nothing lies on the checkpoint spot to be handed out again.
		Assert.Equal(ammo, P.weapons[0].ammoTotal);
		Assert.False(Active("Trigger6"));
	}

	[Fact]
	public void Job1_NextLevelCarriesWeaponsAndEnergy()
	{
		Load(1);
		P.weapons[1].have = true;
		P.weapons[1].ammoTotal = 20;
		M.currentEnergy = 42;
		P.transform.position = new Vector3(0f, 0f, 40f);
		Play("hold W 1", "wait 1.5", "click OnNextLevel", "wait 1", "wait 0.2");
		Assert.Contains("[scene] 2 Level2", Out.ToString());
		Assert.True(P.weapons[1].have);
		Assert.Equal(20, P.weapons[1].ammoTotal);
		Assert.Equal(42, M.currentEnergy);
		Assert.True(PlayerPrefs.HasKey("Autosave2-0"));
	}

	[Fact]
	public void Job5_CheckpointSavesAndContinueRestores()
	{
		Load(3);
		Play("hold W 1");
		Assert.Equal("Autosave3-1", PlayerPrefs.GetString("LastSave"));
		Assert.Contains("[hud] Checkpoint saved!", Out.ToString());
		Play("hold W 1");
		P.gameObject.SendMessage("Damage", 1000f);
		Play("wait 1", "click OnContinueFromLastCheckpoint", "wait 1", "wait 0.2");
		Assert.Equal(2, Out.ToString().Split("[scene] 3 Level3").Length - 1);
		Assert.Equal(6f, P.transform.position.z, 1);
		Assert.False(Active("Trigger10"));
		Assert.True(Active("Trigger0"));
	}

	[Fact]
	public void Job6_IntroDialogueWithSubtitles()
	{
		Play("click OnStartNewCampaign", "wait 2", "click StartAlready", "wait 5");
		Assert.True(Active("hermitPortrait") && M.isTalking);
		Play("wait 9");
		Assert.Contains("[label] voiceText: What the hell? Is that a green skull in my head", Out.ToString());
		Assert.True(Active("voidWalkerportrait"));
		Play("wait 5");
		Assert.Contains("[label] voiceText: Well... yes. You can call me The Hermit.", Out.ToString());
	}

	[Fact]
	public void Job13_Level1FromStartToStats()
	{
		Load(1, true);
		Walk(2, 0);
		Walk(2, 1, ((Level1Manager)M).pack2Melees);
		Assert.Contains("WAVE2_1", SteamManager.Unlocked);
		Walk(1, 2);
		Assert.Contains("WAVE3_1", SteamManager.Unlocked);
		End(4, 1, null, "8/8");
		Assert.Contains("[label] secretsFoundLabel: 0/4", Out.ToString());
		Assert.Contains("ALLENEMIES1", SteamManager.Unlocked);
		Assert.DoesNotContain("SECRET2", SteamManager.Unlocked);
		// Back in the level at its return position, out of the tornado's way.
		Play("click OnEndReturn", "wait 3");
		Assert.True(Vector3.Distance(new Vector3(0f, 0f, 42f), P.transform.position) < 0.05f);
	}

	[Fact]
	public void Job13_Level2TotemsToStats()
	{
		Load(2, true);
		Level2Manager m = (Level2Manager)M;
		Walk(1, 0);
		Assert.Contains("[label] voiceText: The temple is locked from invasion.", Out.ToString());
		Walk(2, 1);
		Assert.True(PlayerPrefs.HasKey("Autosave2-2") && SteamManager.Unlocked.Contains("WAVE2_2"));
		Walk(1, -1, m.dogs1, 30f);
		Assert.True(PlayerPrefs.HasKey("Autosave2-3"));
		Walk(1, 2, m.dogs, 30f);
		Assert.True(PlayerPrefs.HasKey("Autosave2-4") && !m.templeDoor.activeSelf);
		Assert.Contains("[label] missions1: Totems activated: 3/3", Out.ToString());
		Walk(1, 3);
		Assert.True(!m.endDoor.activeSelf && SteamManager.Unlocked.Contains("WAVE5_2"));
		End(2, 2, "Autosave2-5", "37/37");
	}

	[Fact]
	public void Job13_Level3TabletAndBossToStats()
	{
		Load(3, true);
		Level3Manager m = (Level3Manager)M;
		Walk(1);
		Play("wait 15");
		Assert.Contains("[label] voiceText: Does it requires a blood sacrifice after that?", Out.ToString());
		Walk(1, 0);
		Walk(1, 1);
		Walk(1, 2);
		Assert.True(PlayerPrefs.HasKey("Autosave3-4") && SteamManager.Unlocked.Contains("WAVE3_3"));
		Walk(1);
		Assert.False(m.greenDoors[0].isLocked);
		Walk(4, 3);
		Assert.True(PlayerPrefs.HasKey("Autosave3-5") && PlayerPrefs.HasKey("Autosave3-7"));
		Walk(1);
		Assert.Contains("[label] missions1: Plate parts assembled: 4/4", Out.ToString());
		Assert.True(m.finalDoor.GetBool("isOpen"));
		Walk(1);
		// Killed once awake (its body's collider on, about 25 s after the hall), so that its body does not stand solid in the way.
		Play("wait 26");
		m.bossScript.Damage(5000f);
		Play("wait 20");
		Assert.Contains("ELEMENTALBOSS", SteamManager.Unlocked);
		End(2, 3, "Autosave3-9", "10/10");
	}

	/// <summary>
	/// The shotgun lies at level 2's start; a secret of level 1 holds an energy core; the dynamite lies before level 3's boss hall.
	/// </summary>
	[Fact]
	public void Job14_PickupsAlongThePaths()
	{
		Load(2);
		Play("hold W 0.8");
		Assert.True(P.weapons[1].have && Out.ToString().Contains("[hud] Shotgun") && Out.ToString().Contains("[sprite] weaponSprite: Shotgun"));
		Load(1);
		P.transform.position = new Vector3(20f, 0f, 12f);
		Play("hold W 0.6");
		Assert.Equal(1, M.currentEnergyCores);
		Load(3);
		P.transform.position = new Vector3(0f, 0f, 47f);
		Play("hold W 0.8");
		Assert.True(P.weapons[2].have && P.m_Player.CurrentWeaponIndex.Get() == 3);
	}

	/// <summary>
	/// Level 1's tornado goes to and fro on the path: meeting it costs 20 health and throws the player up.
	/// </summary>
	[Fact]
	public void Job14_TornadoOnLevel1Path()
	{
		Load(1);
		P.transform.position = new Vector3(0f, 0f, 31f);
		float top = 0f;
		for (int i = 0; i < 10; i++)
		{
			Play("hold W 0.2");
			top = Mathf.Max(top, P.transform.position.y);
		}
		Assert.Equal(80f, P.m_Player.Health.Get());
		Assert.True(top > 0.5f);
	}

	/// <summary>
	/// The cocoon by level 3's second piece, shot from the path, bursts and lets out its insect, which flies off to the cocoon's
	/// fight positions and spits at the player.
	/// </summary>
	[Fact]
	public void Job14_CocoonShotReleasesItsFlyer()
	{
		Load(3);
		Cocoon c = Object.FindObjectOfType<Cocoon>();
		InsectFlying fly = c.flyerIn;
		Assert.False(fly.gameObject.activeSelf);
		P.transform.position = new Vector3(0f, 0f, 34f);
		Play("wait 0.5", "mouse 10.626 2.041");
		for (int i = 0; i < 5; i++) Play("key Mouse0", "wait 0.3");
		Assert.True(fly.gameObject.activeSelf && fly.transform.parent == null && fly.fightPositions == c.fighPositions);
		Play("wait 6");
		Assert.True(Vector3.Distance(fly.transform.position, c.transform.position) > 2f && P.m_Player.Health.Get() < 100f);
	}

	[Fact]
	public void Job13_CreditsShowTextAndExit()
	{
		Load(10);
		Assert.True(Active("textEng") && !Active("textRu"));
		Assert.Contains("[label] textEng: Thank you for playing", Out.ToString());
		Play("wait 11", "click OnExit");
		Assert.Contains("[scene] 0 MainMenu", Out.ToString());
	}
}
