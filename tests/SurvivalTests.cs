/*
 * Tests the survival arena scenes by loading a scene, driving it with scripted Play commands, and
 * checking active UI objects, the text in Out and SurvivalManager state. Arena must run first in
 * each test, since it sets the shared field m that every helper and assertion reads. Fight and
 * ClickPlace wrap the steps that recur: clearing a wave and picking a pickup place on screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SurvivalTests : MenuTest
{
	SurvivalManager m;

	void Arena(string name)
	{
		EngineHost.Reset();
		EngineHost.LoadScene(name);
		EngineHost.Step();
		// The cast throws InvalidCastException if the loaded scene's level manager is not a
		// SurvivalManager.
		m = (SurvivalManager)LevelManagerBase.instance;
	}

	/// <summary>
	/// Waits until wave n (at most n + 1 enemies, one each 3.5 s) has spawned, then shoots them all.
	/// </summary>
	void Fight(int n)
	{
		// For n = 1 this waits 3.5 * 2 + 0.5 = 7.5 seconds, so both spawns have happened.
		Play("wait " + (3.5f * (n + 1) + 0.5f));
		Assert.NotEmpty(m.currentEnemies);
		// The loop runs over a copy, so an enemy leaving currentEnemies when it is killed cannot
		// break the enumeration.
		foreach (BaseEnemy e in m.currentEnemies.ToArray()) e.Damage(1000f);
		Play("wait 0.5");
	}

	bool Has(string s)
	{
		// This matches anywhere in Out's text, so it proves a message appeared but not when or in
		// what order.
		return Out.ToString().Contains(s);
	}

	[Fact]
	public void ChooseMode()
	{
		Arena("Survival");
		Assert.True(Active("panel6") && !Active("loadProgressButton"));
		Play("click OnStartProgressNew");
		Assert.True(Active("allGos0") && Active("panel0") && m.currentProgressWave == 1);
		Fight(1);
		// Progress saved after wave 1 carries over to another arena, where the load button offers
		// wave 2.
		Load(0);
		Play("click OnStageSelect");
		Assert.True(Active("continueSurvival"));
		Arena("SurvivalVillage");
		Assert.True(Active("loadProgressButton") && Has("[label] loadSurvivalWaveLabel: 2"));
		Play("click LoadProgress", "hold W 1.2");
		Assert.True(Active("panel5") && Has("[label] waveLabel: 2") && Has("[label] curEnergyLabel: 6"));
		Arena("SurvivalBunker");
		Play("click OnStartTimedNew", "wait 1");
		// Timed mode starts with 600 energy and a preparation countdown instead of the progress
		// panels.
		Assert.True(!Active("allGos0") && Has("[label] anotherLabel: Preparation:14") && m.currentEnergy == 600);
	}

	[Fact]
	public void ProgressWaves()
	{
		Arena("Survival");
		Play("click OnStartProgressNew", "wait 4");
		// Killing only the first spawn must not complete wave 1, because a second enemy is still
		// due.
		m.currentEnemies[0].Damage(1000f);
		Play("wait 0.5");
		Assert.False(Has("completed!"));
		Fight(1);
		Assert.True(Has("[hud] Wave 1 completed!") && !Has("Wave 2 c") && m.currentProgressWave == 2 && Has("[hud] +6 energy.") && SteamManager.Unlocked.Contains("SURVIVAL1"));
		// The stored progress must end with "+2;" followed by exactly 35 "n;" entries.
		Assert.EndsWith("+2;" + string.Concat(Enumerable.Repeat("n;", 35)), PlayerPrefs.GetString("SurvivalProgress"));
		Play("hold W 1.2", "click StartNextProgressWave");
		// Energy is read at the start of wave 2, so the later check shows that reviving leaves it
		// unchanged.
		int energy = m.currentEnergy;
		Play("wait 4");
		Assert.NotEmpty(m.currentEnemies);
		PlayerScript.instance.SendMessage("Damage", 1000f);
		Play("wait 0.5");
		// The player's death opens the revive panel and clears every enemy.
		Assert.True(Active("panel4") && Active("reviveB") && m.currentEnemies.Count == 0);
		Play("click OnRevive", "wait 0.5");
		Assert.True(Active("panel0") && m.currentEnergy == energy && PlayerScript.instance.transform.position == new Vector3(-19f, 6.3f, -23.8f));
	}

	[Fact]
	public void TimedOnslaught()
	{
		Arena("Survival");
		// After a 15 second wait, each of six 8 second rounds records the enemy count and then
		// kills them all.
		Play("click OnStartTimedNew", "wait 15");
		int[] k = new int[6];
		for (int i = 0; i < 6; i++)
		{
			Play("wait 8");
			k[i] = m.currentEnemies.Count;
			foreach (BaseEnemy e in m.currentEnemies.ToArray()) e.Damage(1000f);
			Play("wait 0.5");
		}
		// The last round must hold at least two more enemies than the first.
		Assert.True(k[5] > k[0] + 1, string.Join(",", k));
		Assert.Contains("[label] anotherLabel: Enemies killed:" + k.Sum(), Out.ToString());
		PlayerScript.instance.SendMessage("Damage", 1000f);
		Play("wait 0.5");
		Assert.True(Active("deathTimedCongrats") && Active("rank1") && SteamManager.Unlocked.Contains("RANK1"));
	}

	void ClickPlace(int n)
	{
		// The place's world position is projected to screen coordinates, and a mouse press there
		// selects it.
		Input.SetMousePosition(Camera.main.WorldToScreenPoint(m.pickupsPlaces[n].position));
		Play("key Mouse0");
	}

	[Fact]
	public void ShopBetweenWaves()
	{
		Arena("SurvivalVillage");
		Play("click OnStartProgressNew");
		Fight(1);
		Play("hold W 1.2");
		// From 200 energy, buying mp40 and a core must leave 150.
		m.currentEnergy = 200;
		Play("click OnBuymp40", "click OnBuyCore", "click OnActivatePickupManage");
		Assert.True(PlayerScript.instance.weapons[3].have && !m.weaponsColliders[1].enabled && m.currentEnergyCores == 1 && Has("[label] curEnergyLabel: 150"));
		Assert.True(Active("panel7") && !Active("Player"));
		ClickPlace(0);
		Assert.True(Active("pickupButtonPanel") && m.pickupsPlaces[0].Find("highlight").GetComponent<MeshRenderer>().enabled);
		Play("click OnPickupChoose 0");
		ClickPlace(1);
		Play("click OnPickupChoose 5");
		ClickPlace(2);
		Play("click OnPickupChoose 6");
		ClickPlace(2);
		Assert.Contains("[label] sellPriceLabel: 5", Out.ToString());
		Play("click OnSellPickup");
		// After the sale the slot is empty and energy reads 100. Placing pickup 6 again leaves 95.
		Assert.True(m.pickupsPlaced[2] == null && m.currentEnergy == 100);
		ClickPlace(2);
		Play("click OnPickupChoose 6", "click OnExitPickupManager");
		Assert.True(Active("Player") && Active("panel5") && Has("[label] energyLabelPickups: 95"));

		// The player is hurt, then moved onto place 0 with the health pickup. Pickup 2 is damaged
		// so that its collider turns off.
		PlayerScript.instance.SendMessage("Damage", 30f);
		PlayerScript.instance.transform.position = m.pickupsPlaces[0].position;
		m.pickupsPlaced[2].SendMessage("Damage", 10f);
		Play("wait 0.5");
		Assert.True(!Active("0Health(Clone)/mesh") && !m.pickupsPlaced[2].GetComponent<Collider>().enabled);
		// A shield (no "Enemy", whose hits carry a Bodypart) stands before the turret: its shots meet it.
		Object.Instantiate(EnemyPrefabs.Get("ShielderMeleeAI"), m.pickupsPlaces[1].position + new Vector3(0f, 0f, 5f), Quaternion.Euler(0f, 180f, 0f)).GetComponent<BaseEnemy>().enabled = false;
		// Starting the next wave must restore both the health pickup's mesh and pickup 2's
		// collider.
		Play("click StartNextProgressWave");
		Assert.True(Active("0Health(Clone)/mesh") && m.pickupsPlaced[2].GetComponent<Collider>().enabled);
		Play("wait 6");
		Assert.Contains(m.currentEnemies, e => e.health < 100f);
	}

	/// <summary>
	/// A barrel placed by an enemy, shot, explodes and hurts it.
	/// </summary>
	[Fact]
	public void BarrelExplosionHurts()
	{
		Arena("Survival");
		Play("click OnStartProgressNew", "wait 4");
		BaseEnemy e = m.currentEnemies[0];
		float health = e.health;
		GameObject barrel = Object.Instantiate(m.pickupsPrefabs[6], e.transform.position + Vector3.right, Quaternion.identity);
		// The barrel appears one unit to the right of the enemy. Its explosion must take at least
		// 60 health.
		barrel.SendMessage("Damage", 10f);
		Play("wait 0.1");
		Assert.True(e.health <= health - 60f);
	}

	/// <summary>
	/// The drums play from the start, their layer chosen by the wave; the arena's floor holds the player and the dead.
	/// </summary>
	[Fact]
	public void MusicByWave()
	{
		Arena("SurvivalBunker");
		drums_script_150 d = MusicManager.instance.drums;
		Play("click OnStartProgressNew");
		Assert.True(d.ambiant && !d.soft);
		Play("wait 4");
		Assert.Contains(d.GetComponents<AudioSource>(), a => a.isPlaying);
		BaseEnemy e = m.currentEnemies[0];
		Fight(1);
		Play("wait 3");
		// Three seconds after death, every body-part collider stays above 6.29, and the player
		// stands at exactly y = 6.3.
		Assert.True(e.allBodyparts.All(r => r.GetComponent<Collider>().bounds.min.y > 6.29f) && PlayerScript.instance.transform.position.y == 6.3f);
		// Jumping to wave 5 switches the drums from ambiant to soft. Timed mode then selects forte
		// and fast.
		m.currentProgressWave = 5;
		Play("hold W 1.2", "click StartNextProgressWave");
		Assert.True(d.soft && !d.ambiant);
		Play("click OnStartTimedNew");
		Assert.True(d.forte && d.fast && !d.soft);
	}
}
