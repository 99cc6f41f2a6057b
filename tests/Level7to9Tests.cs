using System.Linq;
using UnityEngine;
using Xunit;

public class Level7to9Tests : MenuTest
{
	static LevelManagerBase M => LevelManagerBase.instance;
	static Transform Player => PlayerScript.instance.transform;
	static string Ach(int id) => System.Enum.GetName(typeof(PlayerScript).Assembly.GetType("Achievement"), id);

	/// <summary>
	/// Shoots every living enemy of wave n (all living ones when n is -1) until the wave is over or `until` shows.
	/// </summary>
	void Kill(int n, string until = null)
	{
		for (int i = 0; i < 600 && (n < 0 ? !Out.ToString().Contains(until) : M.wavesDatabase[n].currentSubWave < M.wavesDatabase[n].subWaves.Length); i++)
		{
			Play("wait 0.5");
			Clean();
			foreach (BaseEnemy e in (n < 0 ? Object.FindObjectsOfType<BaseEnemy>().ToList() : M.wavesDatabase[n].currentEnemies.ToList()).Where(e => e && !e.isDead)) e.Damage(10000f);
		}
	}

	void Clean()
	{
		Assert.DoesNotContain("[log] Exception", Out.ToString());
	}

	void At(float z)
	{
		Player.position = new Vector3(0f, 0f, z);
		Play("wait 0.1");
	}

	[Fact]
	public void EndScreenNextReturnAndExit()
	{
		Load(7);
		At(85f);
		Play("hold W 1.5", "wait 1.2");
		Assert.Contains("[label] secretsFoundLabel: 0/4", Out.ToString());
		Assert.Contains("[label] enemiesKilledLabel: 11/20", Out.ToString());
		Play("click OnEndReturn", "wait 1");
		Assert.Equal(85f, Player.position.z, 1);
		Play("hold W 1.5", "wait 1.2", "click OnNextLevel", "wait 1");
		Assert.Contains("[scene] 8 Level8", Out.ToString());
		Assert.Equal("Autosave8-0", PlayerPrefs.GetString("LastSave"));
		Assert.StartsWith("2:2:2:2:1:2:2:2:1:1:2:2:2:2:2:2:2:1:2:2:2:2:2:;0;100;", PlayerPrefs.GetString("Autosave8-0"));
		At(97f);
		Play("hold W 1", "wait 1.2", "click OnExitToMenu", "wait 0.5");
		Assert.Contains("[scene] 0 MainMenu", Out.ToString());
		Assert.Equal("Autosave9-0", PlayerPrefs.GetString("LastSave"));
	}

	[Fact]
	public void DeathThenContinueFromCheckpoint()
	{
		Load(8);
		Play("hold W 2.2");
		Assert.True(PlayerPrefs.HasKey("Autosave8-1"));
		PlayerScript.instance.SendMessage("Damage", 500f);
		Play("wait 1");
		Assert.True(Active("panel4"));
		Play("click OnContinueFromLastCheckpoint", "wait 1");
		Assert.Equal(2, Out.ToString().Split("[scene] 8 Level8").Length - 1);
		Assert.Equal(12f, Player.position.z, 1);
		Assert.Equal(100f, PlayerScript.instance.m_Player.Health.Get());
		Assert.False(Active("panel4"));
		// The checkpoint's trigger, entered before it was saved, stays off.
		Assert.False(Active("Trigger5"));
		Clean();
	}

	/// <summary>
	/// The alien ground holds the player and the parts of the dead, which come to rest on it.
	/// </summary>
	[Fact]
	public void GroundHoldsPlayerAndBodies()
	{
		Load(7);
		Play("hold W 2.2");
		InsectScorpion s = ((Level7Manager)M).scorpions1[0];
		s.Damage(10000f);
		Play("wait 3");
		Assert.All(s.allBodyparts, r => Assert.Equal(0f, r.GetComponent<Collider>().bounds.min.y, 3));
		Assert.Equal(0f, Player.position.y);
		Clean();
	}

	/// <summary>
	/// The level 8 guard platform patrols above the path: its beam and its shots (6 each) hurt a player standing on its route.
	/// </summary>
	[Fact]
	public void GuardPlatformHurtsPlayerOnItsRoute()
	{
		Load(8);
		At(66f);
		((Level8Manager)M).platform.Activate();
		float h = 100f;
		bool beam = false, shot = false;
		for (int i = 0; i < 1000 && !(beam && shot); i++)
		{
			Play("wait 0.02");
			float d = h - (h = PlayerScript.instance.m_Player.Health.Get());
			beam |= d == 1f;
			shot |= d == 6f;
		}
		Assert.True(beam && shot);
		Clean();
	}

	[Fact]
	public void MusicMoods()
	{
		Load(7);
		Assert.True(MusicManager.instance.GetComponentsInChildren<AudioSource>().All(a => !a.isPlaying) && !Object.FindObjectOfType<rock_100>() && !Object.FindObjectOfType<rock_A_135>());
		Load(8);
		AudioSource[] s = MusicManager.instance.selfSources;
		Play("wait 1.5");
		Assert.True(s[0].isPlaying && !s[1].isPlaying);
		Play("hold W 4.2", "wait 1.5");
		Assert.True(s[1].isPlaying && !s[0].isPlaying);
		// Tension while Calm still fades track 1 out: track 1 comes up to its full 0.8.
		Load(8);
		s = MusicManager.instance.selfSources;
		At(18f);
		Play("hold W 0.6", "wait 1.5");
		Assert.Equal(0.8f, s[1].volume);
		Load(7);
		s = MusicManager.instance.selfSources;
		At(38f);
		Play("hold W 0.6", "wait 1.5");
		Assert.True(s[1].isPlaying && !s[0].isPlaying);
		Load(9);
		Play("wait 1.5");
		Assert.True(MusicManager.instance.selfSources[0].isPlaying && !MusicManager.instance.rockFast.start);
		// Back to Calm after Battle: the rock track ends on its next measure as track 0 comes back.
		MusicManager.instance.ActivateMood(MusicMood.Battle, 9);
		Play("wait 3");
		MusicManager.instance.ActivateMood(MusicMood.Calm, 9);
		Play("wait 2");
		Assert.True(MusicManager.instance.selfSources[0].isPlaying && MusicManager.instance.rockFast.GetComponents<AudioSource>().All(a => !a.isPlaying));
		Clean();
	}

	/// <summary>
	/// Through the level invincible: for each wave i walks walk[i] s, kills the wave and checks check[i]; then the stats and the achievement.
	/// </summary>
	void Flow(int level, int achievement, string[] walk, params System.Func<bool>[] check)
	{
		Load(level, true);
		for (int i = 0; i < walk.Length; i++)
		{
			Play("hold W " + walk[i]);
			Kill(i);
			Assert.True(check[i]());
		}
		Play("hold W 2", "wait 1.2");
		Assert.Contains("[label] enemiesKilledLabel: ", Out.ToString());
		Assert.Contains(Ach(achievement), SteamManager.Unlocked);
		Clean();
	}

	static bool Saved(params string[] keys) => keys.All(PlayerPrefs.HasKey);

	[Fact]
	public void Level7Flow()
	{
		Flow(7, 122, new[] {"8.2", "4.2", "2", "2"},
			() => Saved("Autosave7-1") && !M.allGos[4].activeSelf,
			() => Saved("Autosave7-2", "Autosave7-3"),
			() => Saved("Autosave7-4") && M.allGos[8].activeSelf,
			() => M.allGos[9].activeSelf);
	}

	[Fact]
	public void Level8Flow()
	{
		Flow(8, 131, new[] {"6.2", "6.2", "2", "4"},
			() => !M.allGos[8].activeSelf,
			() => Saved("Autosave8-3") && !M.allGos[3].activeSelf,
			() => Saved("Autosave8-5") && !M.allGos[2].activeSelf,
			() => !M.allGos[0].activeSelf);
	}

	static void KillAll()
	{
		foreach (BaseEnemy e in Object.FindObjectsOfType<BaseEnemy>().Where(e => !e.isDead)) e.Damage(10000f);
	}

	/// <summary>
	/// Killing every defender while guardians sleep ends nothing; the last guardian, taken with no defender left, ends the fight.
	/// </summary>
	[Fact]
	public void Level9DefendersEndAfterLastGuardian()
	{
		Load(9, true);
		At(10f);
		Play("wait 4");
		KillAll();
		Play("wait 2");
		Assert.DoesNotContain("It's over now", Out.ToString());
		for (int i = 2; i <= 5; i++)
		{
			// Right after a defender appears the next is at least 1.9 s away.
			KillAll();
			for (int t = 0; t < 100 && !Object.FindObjectsOfType<BaseEnemy>().Any(e => !e.isDead); t++) Play("wait 0.05");
			KillAll();
			At(10f * i);
		}
		Play("wait 2");
		Assert.Contains("It's over now", Out.ToString());
		Clean();
	}

	[Fact]
	public void Level9GuardiansBossCredits()
	{
		Load(9, true);
		Play("hold W 10.2");
		Kill(-1, "It's over now");
		Assert.Contains("It's over now", Out.ToString());
		Play("hold W 2", "wait 52");
		TheHermit h = Object.FindObjectOfType<TheHermit>();
		Assert.False(h.shieldGO.activeSelf);
		Play("wait 14");
		float max = h.health;
		h.Damage(0.36f * max);
		Play("wait 3");
		foreach (HermitCrystal c in h.crystals) c.Damage(100f);
		Assert.False(h.shieldGO.activeSelf);
		h.Damage(0.34f * max);
		Play("wait 14");
		h.Damage(max);
		Play("wait 12");
		Assert.True(M is Level9Manager l && l.endPortal.activeSelf);
		Assert.Contains(Ach(134), SteamManager.Unlocked);
		Assert.Contains("You were always lame.", Out.ToString());
		Play("hold W 4", "wait 2.5");
		Assert.Contains("[scene] 10 Credits", Out.ToString());
		Clean();
	}
}
