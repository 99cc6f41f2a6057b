/*
 * Plays the Rumble levels and their HUD through text commands and direct damage calls. Rumble
 * loads a level and waits 1.5 s; Kill, End, Drop and Look then sit between the scripted walks and
 * the asserts. The asserts read the printed lines in Out, PlayerPrefs, and game state. Saw and
 * Count search the whole of Out, so they also see lines printed before the step being checked.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The Rumble game (its menu, Rumble 1-4 at 1-4 and the credits at 5) played through, and the HUD, menus, melee, ammo,
/// slow motion and pickups in its levels.
/// </summary>
public class RumbleAndHudTests : MenuTest
{
	public RumbleAndHudTests() : base(true)
	{
	}

	static PlayerScript P => PlayerScript.instance;
	static LevelManagerBase M => LevelManagerBase.instance;

	void Rumble(int n)
	{
		// Loads scene n and gives it 1.5 s to settle before the test acts.
		Load(n);
		Play("wait 1.5");
	}

	bool Saw(string s) => Out.ToString().Contains(s);

	/// <summary>
	/// Splitting on the whole string gives one more part than there are matches: two matches make
	/// three parts, so the count is 2.
	/// </summary>
	int Count(string s) => Out.ToString().Split(s).Length - 1;

	/// <summary>
	/// What `look` prints now.
	/// </summary>
	string Look()
	{
		// Everything printed before the look call is skipped.
		int n = Out.ToString().Length;
		Play("look");
		return Out.ToString().Substring(n);
	}

	/// <summary>
	/// Walks for `walk` s to the end: the stats screen after the given autosave, with `killed` enemies.
	/// </summary>
	void End(string walk, string save, string killed)
	{
		Play("hold W " + walk, "wait 1.5");
		// The named autosave must exist and the level must have ended.
		Assert.True(PlayerPrefs.HasKey(save) && InterfaceController.instance.levelEnded);
		Assert.True(Saw("[label] enemiesKilledLabel: " + killed));
	}

	/// <summary>
	/// For s seconds, kills every enemy that appears (but a boss) as a shot would.
	/// </summary>
	void Kill(float s)
	{
		// Half-second rounds while t is below s, so Kill(8) runs 16 rounds.
		for (float t = 0f; t < s; t += 0.5f)
		{
			Play("wait 0.5");
			// DemonBoss enemies are spared; every other living enemy takes 1000 damage.
			foreach (BaseEnemy e in Object.FindObjectsOfType<BaseEnemy>())
				if (!e.isDead && !(e is DemonBoss)) e.Damage(1000f);
		}
	}

	/// <summary>
	/// A pickup of the level's kind dropped 2 m ahead of the player.
	/// </summary>
	static void Drop(Pickup.PickupType type, int weapon, int amount)
	{
		// Reuses and retypes the level manager's health drop; it lands 1 m up and 2 m along world
		// z from the player, where hold W walks into it.
		Pickup p = ((GameObject)Object.Instantiate(M.healthDrop, P.transform.position + new Vector3(0f, 1f, 2f), Quaternion.identity)).GetComponent<Pickup>();
		p.type = type;
		p.weaponType = (Pickup.WeaponType)weapon;
		p.ammoAmount = amount;
	}

	[Fact]
	public void UpgradesAndPauseMenus()
	{
		Rumble(1);
		// 300 energy and one core to spend in the upgrade menus.
		M.currentEnergy = 300;
		M.currentEnergyCores = 1;
		Play("key Tab", "wait 1.1");
		Assert.True(Saw("[label] typeOfSubpanel: MAP") && Active("levelsMaps8"));
		string seen = Look();
		Assert.Contains("[look] UI Root/panel1/upgradesSubPanels0/mapTransformDrag/playerIcon", seen);
		// look prints only the panel that is open.
		Assert.DoesNotContain("panel0", seen);
		Play("click OnWeaponsPanel", "click OnPumpEnergyButton");
		// The pump costs 45, taking energy from 300 to 255, and raises revolver damage to 5.5.
		Assert.Equal(255, M.currentEnergy);
		Assert.Equal(5.5f, P.weapons[0].damage);
		Play("click OnHasteAdd", "click OnRageAdd", "click OnRageUpgrade 0");
		GameObject rev = P.WeaponShooters[0].gameObject;
		// Adding rage after haste leaves only rage enabled.
		Assert.True(rev.GetComponent<RevolverRage>().enabled && !rev.GetComponent<RevolverHaste>().enabled);
		Assert.True(rev.GetComponent<RevolverRage>().secondaryUpgrades[0]);
		// The three clicks cost 50 in all.
		Assert.Equal(255 - 30 - 20, M.currentEnergy);
		Play("click OnPlayerPanel", "click OnStatsAdd 0", "click OnRunesPanel");
		// One stats step on slot 0 brings max health to 120.
		Assert.Equal(120f, P.m_Player.MaxHealth.Get());
		Assert.True(Active("upgradesSubPanels3") && System.Array.TrueForAll(InterfaceController.instance.runeAvailableButtons, b => b.activeSelf));
		Play("key Tab", "key Escape", "wait 1.1");
		Assert.Equal(0f, Time.timeScale);
		seen = Look();
		Assert.True(seen.Contains("[look] UI Root/panel2/menuSubPanels0") && !seen.Contains("panel1"));
		Play("click OnOptionsButton", "click LowerDifficulty", "click SaveAndReturn", "key Escape");
		// Closing the menu restores full time, and the lowered difficulty is 0.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0, M.currentDifficulty);
	}

	/// <summary>
	/// A campaign level's runes page offers all six runes; the one chosen and confirmed takes the rune slot, uncharged.
	/// </summary>
	[Fact]
	public void RunesPageOffersEveryRune()
	{
		Load(1);
		Play("key Tab", "click OnRunesPanel", "click OnRuneChoose 4", "click OnRuneConfirm");
		Assert.True(System.Array.TrueForAll(InterfaceController.instance.runeAvailableButtons, b => b.activeSelf));
		Assert.True(Saw("[label] runeNameLabel: Invincibility") && Saw("[sprite] runeTypeSprite: Rune6"));
		Assert.Equal(4, M.currentRunePicked);
		Assert.Equal(0f, M.currentRuneCharge);
	}

	[Fact]
	public void HudAfterDamageShotsAndAbility()
	{
		Rumble(3);
		Assert.True(Saw("[label] missions0: Find the way to the source of invasion.") && Active("missionsGos0"));
		P.m_Player.Armor.Set(10f);
		// Damage from a point 10 m ahead gives a single direction marker.
		P.gameObject.SendMessage("Damage", new vp_DamageInfo(30f, LevelKit.Point(null, "Shooter", 0f, 10f)));
		Assert.True(Saw("[label] healthLabel: 80") && Saw("[label] armorLabel: 0"));
		Play("wait 1");
		string seen = Look();
		Assert.True(seen.Contains("[look] UI Root/panel0/damageDirections0") && !seen.Contains("damageDirections1"));
		// Two shots 0.6 s apart bring the ammo label to 22.
		Play("key Mouse0", "wait 0.6", "key Mouse0");
		Assert.True(Saw("[label] ammoLabel: 22"));
		// The first crosshair part sits at 0.2 times 12, that is 2.4, checked to 3 places.
		Assert.Equal(0.2f * 12f, InterfaceController.instance.crosshairParts[0].localPosition.y, 3);
		Assert.True(Active("crosshairsType0"));
		P.WeaponShooters[0].GetComponent<RevolverRage>().enabled = true;
		P.weapons[0].secondaryType = 0;
		// With rage on and secondary type 0, holding the right button for 1.2 s leaves the
		// cooldown red.
		Play("wait 0.6", "hold Mouse1 1.2", "wait 0.5");
		Assert.Equal(Color.red, InterfaceController.instance.cooldownSprite.color);
		// The look line gives the cooldown sprite followed by a value written as 0, a point and
		// digits.
		Assert.Matches(@"\[look\] UI Root/panel0/cooldownSprite: \S* 0\.\d+", Look());
	}

	[Fact]
	public void MeleeAmmoSlowmoAndPickups()
	{
		Rumble(3);
		// A soldier 1.5 m ahead, close enough for the F melee to hurt it.
		BaseEnemy e = ((GameObject)Object.Instantiate(EnemyPrefabs.Get("MeleeSoldierAi"), new Vector3(0f, 0f, 1.5f), Quaternion.identity)).GetComponent<BaseEnemy>();
		Play("key F", "wait 0.3");
		Assert.True(e.health < 100f);
		Object.Destroy(e.gameObject);
		P.weapons[3].have = true;
		// One round left: the shot empties the revolver and the player switches to index 4, with
		// the Mp40 sprite.
		P.weapons[0].ammoTotal = 1;
		Play("key Mouse0", "wait 0.5");
		Assert.Equal(0, P.weapons[0].ammoTotal);
		Assert.Equal(4, P.m_Player.CurrentWeaponIndex.Get());
		Assert.True(Saw("[sprite] weaponSprite: Mp40"));

		GameObject slow = Object.Instantiate(M.healthDrop, P.transform.position + new Vector3(0f, 1f, 2f), Quaternion.identity);
		// DestroyImmediate removes the Pickup at once, where Destroy would wait until the end of
		// the frame, so only SlowmoPickup acts on the drop.
		Object.DestroyImmediate(slow.GetComponent<Pickup>());
		slow.AddComponent<SlowmoPickup>().mesh = slow.transform.GetChild(0).gameObject;
		Play("hold W 0.5", "wait 2");
		Assert.True(Time.timeScale < 0.8f);
		// 30 s later the slow motion has worn off, checked to 2 places.
		Play("wait 30");
		Assert.Equal(1f, Time.timeScale, 2);

		M.currentDifficulty = 0;
		P.m_Player.Health.Set(50f);
		Drop(Pickup.PickupType.Health, 0, 10);
		Play("hold W 0.6");
		// From 50, the health pickup ends at 70 at difficulty 0.
		Assert.Equal(70f, P.m_Player.Health.Get());
		Drop(Pickup.PickupType.Armor, 0, 10);
		Play("hold W 0.6");
		Assert.Equal(20f, P.m_Player.Armor.Get());
		Drop(Pickup.PickupType.Weapon, 1, 5);
		Play("hold W 0.6", "wait 0.3");
		Assert.True(P.weapons[1].have && Saw("[sprite] weaponSprite: Shotgun"));
		Drop(Pickup.PickupType.Ammo, 1, 5);
		Play("hold W 0.6");
		// Ammo for weapon 1, on top of the weapon pickup, gives 17 in all.
		Assert.Equal(17, P.weapons[1].ammoTotal);
		int energy = M.currentEnergy;
		Drop(Pickup.PickupType.Energy, 0, 5);
		Play("hold W 0.6");
		Drop(Pickup.PickupType.EnergyCore, 0, 1);
		Play("hold W 0.6");
		// The energy pickup adds its amount of 5, and the core adds one.
		Assert.True(M.currentEnergy == energy + 5 && M.currentEnergyCores == 1);
	}

	[Fact]
	public void Rumble1FromStartToStats()
	{
		Rumble(1);
		// Each hold of W walks on to the next fight, and each Kill clears it.
		Play("hold W 1.2");
		Kill(8);
		Play("hold W 2");
		Kill(8);
		// allGos4 is off once the first two fights are cleared.
		Assert.False(Active("allGos4"));
		Play("hold W 5");
		Kill(12);
		Assert.True(Saw("[label] missions0: Go to the sewers.") && !Active("allGos10"));
		// Five more seconds on W reach the end after Autosave1-4, with all 12 enemies killed.
		End("5", "Autosave1-4", "12/12");
		Assert.True(Saw("[label] secretsFoundLabel: 0/4"));
		Play("click OnNextLevel", "wait 1");
		Assert.True(Saw("[scene] 2 Rumble2"));
	}

	[Fact]
	public void Rumble2FromStartToStats()
	{
		Rumble(2);
		Play("hold W 3.2");
		Kill(10);
		Play("hold W 2");
		Kill(8);
		Play("hold W 4");
		Kill(8);
		// Neither of these two objects is active after the three fights.
		Assert.False(Active("allGos15") || Active("allGos16"));
		End("1.2", "Autosave2-5", "8/8");
		Play("click OnNextLevel", "wait 1");
		Assert.True(Saw("[scene] 3 Rumble3"));
	}

	[Fact]
	public void Rumble3FromStartToStats()
	{
		Rumble(3);
		Play("hold W 1.2");
		Kill(8);
		Play("hold W 2");
		Kill(8);
		Play("hold W 2");
		Kill(8);
		Assert.False(Active("allGos1"));
		// Two more seconds on W reach the stats screen after Autosave3-4.
		End("2", "Autosave3-4", "6/6");
		Play("click OnNextLevel", "wait 1");
		Assert.True(Saw("[scene] 4 Rumble4"));
	}

	[Fact]
	public void Rumble4PointsBossBarCreditsAndMenu()
	{
		Rumble(4);
		Play("hold W 5");
		Kill(16);
		Assert.True(Active("Trigger4"));
		// Past Trigger4, the last kills bring on the boss fight and its bar.
		Play("hold W 1.2");
		Kill(6);
		DemonBoss boss = Object.FindObjectOfType<DemonBoss>();
		Assert.True(Active("bossHealth") && boss.enabled && P.weapons[2].have && P.weapons[4].have);
		Play("key Alpha1", "wait 0.3");
		boss.Damage(100f);
		// 100 of 1500 gone leaves the bar at 1400/1500, checked to 3 places.
		Assert.Equal(1400f / 1500f, InterfaceController.instance.bossHealth.value, 3);
		boss.Damage(2000f);
		Play("wait 7");
		Assert.True(Saw("[scene] 5 Credits"));
		Play("wait 1", "click OnExit");
		// Exiting from the credits prints the menu scene line a second time in all.
		Assert.Equal(2, Count("[scene] 0 MainMenu"));
	}

	[Fact]
	public void NewGameStartsRumble1WithIntro()
	{
		Play("click OnStageSelect", "click OnStartNewCampaign", "wait 2", "click StartAlready", "wait 0.5");
		// A new campaign here opens Rumble1 with its opening voice line.
		Assert.True(Saw("[scene] 1 Rumble1") && Saw("[label] voiceText: What's up with all this noise outside?"));
		Assert.True(Saw("[label] missions0: Find out where enemies are coming from."));
	}

	[Fact]
	public void Rumble2CheckpointListedAndContinued()
	{
		Rumble(2);
		Play("hold W 4.5");
		// 4.5 s forward reaches the checkpoint that stores Autosave2-1 as LastSave.
		Assert.Equal("Autosave2-1", PlayerPrefs.GetString("LastSave"));
		string saved = PlayerPrefs.GetString("Autosave2-1");
		// 1000 damage kills the player, so the continue button appears.
		P.gameObject.SendMessage("Damage", 1000f);
		Play("wait 1", "click OnContinueFromLastCheckpoint", "wait 0.1");
		// Continue loads Rumble2 a second time and hands over the checkpoint's string.
		Assert.Equal(2, Count("[scene] 2 Rumble2"));
		Assert.Equal(saved, HandedOver());
		Load(0);
		Play("click OnLoadMenu");
		Assert.True(Saw("[label] name: Autosave2-1"));
		Play("click OnChooseSave 0", "click ConfirmLoad", "wait 2", "click StartAlready", "wait 0.02");
		// The same save loaded from the menu list gives the third load and the same string.
		Assert.True(Count("[scene] 2 Rumble2") == 3 && HandedOver() == saved);
	}
}
