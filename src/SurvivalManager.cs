/*
 * Runs a survival arena in two modes: a progress mode of numbered waves, each spending a spawn
 * budget on random enemy types, and a timed mode that spawns enemies endlessly, faster over time,
 * until the player dies. Between progress waves, entering trigger 0 opens a shop where energy buys
 * weapons, cores and pickups placed on numbered slots; slot clicks arrive from SurvivalPickupPlace
 * through SendMessage. Both spawn coroutines, EnemyDied and PlayerDied share currentEnemies, and a
 * wave ends only when that list is empty and the remaining budget is below one. After each cleared
 * wave, progress is saved to PlayerPrefs, and Start reads it back to offer loading.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SurvivalManager : LevelManagerBase {
	
	/// <summary>
	/// Selects the mode; PlayerDied, OnRevive and EnemyDied branch on it.
	/// </summary>
	public bool isProgress = true;
	/// <summary>
	/// Indexes wavesAmounts and is compared against each enemy type's wave window; raised by one
	/// after each cleared wave.
	/// </summary>
	public int currentProgressWave;

	public Transform [] spawnPoints;
	public Transform [] fightPositions;

	public GameObject deathTimedCongrats;
	public GameObject [] deathCongratsBadges;
	public UILabel deathCongratsLabel;

	/// <summary>
	/// Kept so PlayerDied can stop a progress wave that is still spawning.
	/// </summary>
	Coroutine currentProgessWaveR;

	public GameObject standartContinueB;
	public GameObject reviveB;
	public TweenAlpha badgesAlpha;
	public GameObject controlTrigger;

	/// <summary>
	/// Timed-mode kill count; on death it picks the badge and achievement, then is reset.
	/// </summary>
	int enemiesKilledTimely;

	public UILabel waveLabel;
	public UILabel curEnergyLabel;
	public Collider [] weaponsColliders;
	/// <summary>
	/// Energy at the start of the current progress wave; OnRevive restores currentEnergy to it.
	/// </summary>
	int energySaved;
	public GameObject pickupsCamera;
	/// <summary>
	/// Indexed by pickup type; used both as the buy price and as the full refund on sale.
	/// </summary>
	public int [] pickupsPrices;
	public GameObject pickupButtonPanel;
	public GameObject pickupPlaceParent;
	public UILabel energyLabelPickups;
	public GameObject [] pickupsPrefabs;
	/// <summary>
	/// -1 means no slot is selected; otherwise an index into pickupsPlaces and pickupsPlaced.
	/// </summary>
	int pickupPlaceChosen = -1;
	public UILabel pickupTooltipLabel;
	/// <summary>
	/// Tooltip texts indexed by the pickup type number parsed from the hovered button's name.
	/// </summary>
	public string [] pTolls;
	public string [] pToolsRus;
	/// <summary>
	/// Parallel to pickupsPlaces; a null entry is a free slot. SaveProgress stores the first
	/// character of each entry's name as its type.
	/// </summary>
	public GameObject [] pickupsPlaced;
	public Transform [] pickupsPlaces;
	public Transform [] pickupRotations;

	public UILabel sellPriceLabel;

	/// <summary>
	/// Spawn budget per wave, indexed by wave number, so wave 1 reads element 1 and the array must
	/// be longer than the highest wave reached.
	/// </summary>
	public float [] wavesAmounts;
	/// <summary>
	/// Budget left in the running progress wave; EnemyDied reads a value below one as meaning all
	/// enemies have been spawned.
	/// </summary>
	float currentAmount; 
	

	/// <summary>
	/// Live enemies of either mode; spawns add to it, EnemyDied removes from it, PlayerDied
	/// destroys and clears it.
	/// </summary>
	public List <BaseEnemy> currentEnemies = new List <BaseEnemy>();

	

	#region TIMED

	public GameObject [] timedEnemiesPrefabs;

	Coroutine TimedWaveRoutine;

	#endregion


	#region Progress Variables

	/// <summary>
	/// One spawnable type for progress waves: it is eligible when minWaveToStart &lt;= wave &lt;
	/// maxWaveToEnd, and priceToSpawn is taken from the wave budget.
	/// </summary>
	[Serializable]
	public struct SurvivalEnemyType {
		public string name;
		public GameObject prefab;
		public int priceToSpawn;
		public int minWaveToStart;
		public int maxWaveToEnd;
	}

	public SurvivalEnemyType [] progressEnemies;

	#endregion

	#region Rest

	/// <summary>
	/// Raw save string cached by Start for LoadProgress; it stays unset when no save exists, and
	/// the load button is then hidden.
	/// </summary>
	string loadedProgressData;

	public UILabel loadSurvivalWaveLabel;
	public GameObject loadProgressButton;

	#endregion

	#region Func

	public override void Awake () {		
		base.Awake();						
	}

	/// <summary>
	/// Begins a new progress run at wave 1 and starts spawning at once.
	/// </summary>
	public void OnStartProgressNew () {
		currentProgressWave = 1;
		StartNextProgressWave();
		isProgress = true;
		allGos[0].SetActive(true);
		allGos[1].SetActive(true);
	}

	/// <summary>
	/// Begins a timed run with a fixed loadout: energy, upgrades, full health, armor and ammo, and
	/// every weapon owned.
	/// </summary>
	public void OnStartTimedNew () {
		isProgress = false;
		enemiesKilledTimely = 0;
		TimedWaveRoutine = StartCoroutine(TimedWave());

		PlayerScript.instance.GetComponent<vp_FPInput>().enabled = true;
		InterfaceController.instance.levelEnded = false;
		InterfaceController.instance.ActivatePanel(0);
		controlTrigger.SetActive(false);
		MusicManager.instance.ActivateSurvivalMood(30);

		allGos[0].SetActive(false);
		allGos[1].SetActive(false);
			
		// Timed runs always begin with 600 energy.
		currentEnergy = 600;



		#region Player Setup

		// Every upgrade slot is forced to 5; the formulas below derive the stats from these
		// values.
		PlayerScript.instance.statsUpgrades[0] = 5;
		PlayerScript.instance.statsUpgrades[1] = 5;
		PlayerScript.instance.statsUpgrades[2] = 5;
		PlayerScript.instance.statsUpgrades[3] = 5;
		PlayerScript.instance.statsUpgrades[4] = 5;
		

		//Health
		PlayerScript.instance.m_Player.MaxHealth.Set (100 + PlayerScript.instance.statsUpgrades[0] * 20);
		// With upgrade 5, maximum health is 100 + 5*20 = 200, and health is filled to it.
		PlayerScript.instance.m_Player.Health.Set(PlayerScript.instance.m_Player.MaxHealth.Get());
		InterfaceController.instance.healthSlider.value = Mathf.Abs(PlayerScript.instance.m_Player.Health.Get())/PlayerScript.instance.m_Player.MaxHealth.Get();
		InterfaceController.instance.healthLabel.text = Mathf.Abs(PlayerScript.instance.m_Player.Health.Get()).ToString();

		//Armor
		PlayerScript.instance.m_Player.MaxArmor.Set (100 + PlayerScript.instance.statsUpgrades[1] * 15);
		// Maximum armor is 100 + 5*15 = 175.
		PlayerScript.instance.m_Player.Armor.Set (PlayerScript.instance.m_Player.MaxArmor.Get());
		InterfaceController.instance.armorSlider.value = Mathf.Abs(PlayerScript.instance.m_Player.Armor.Get())/PlayerScript.instance.m_Player.MaxArmor.Get();
		InterfaceController.instance.armorLabel.text = ((int) Mathf.Abs(PlayerScript.instance.m_Player.Armor.Get())).ToString();

		//Magic + Speed
		PlayerScript.instance.m_Player.ResetActivityStates ();
		// Builds the state name from the upgrade value, here "Agile5".
		PlayerScript.instance.m_Player.SetState("Agile" + PlayerScript.instance.statsUpgrades[2], true, true, false);

		//Weapons
		PlayerScript.instance.weapons[0].maxAmmo = 60 + PlayerScript.instance.statsUpgrades[3] * 10;
		// Ammo caps scale with upgrade 3; at 5, weapon 1 gets 50 + 5*5 = 75 and weapon 5 gets 600
		// + 5*50 = 850.
		PlayerScript.instance.weapons[1].maxAmmo = 50 + PlayerScript.instance.statsUpgrades[3] * 5;
		PlayerScript.instance.weapons[2].maxAmmo = 12 + PlayerScript.instance.statsUpgrades[3] * 2;
		PlayerScript.instance.weapons[3].maxAmmo = 300 + PlayerScript.instance.statsUpgrades[3] * 25;
		PlayerScript.instance.weapons[4].maxAmmo = 24 + PlayerScript.instance.statsUpgrades[3] * 3;
		PlayerScript.instance.weapons[5].maxAmmo = 600 + PlayerScript.instance.statsUpgrades[3] * 50;


		// Marks every weapon as owned and loads it to its new cap.
		for (int i = 0; i < PlayerScript.instance.weapons.Length; i++) {
			PlayerScript.instance.weapons[i].have = true;
			PlayerScript.instance.weapons[i].ammoTotal = PlayerScript.instance.weapons[i].maxAmmo;
		}

		// At upgrade 5 the coefficient is 1 + 5*0.2 = 2.
		LevelManagerBase.instance.magicKoefficent = 1f + PlayerScript.instance.statsUpgrades[4] * 0.2f;

		PlayerScript.instance.m_Player.SetWeapon.TryStart(4);
		
		#endregion

		// Removes pickups placed in an earlier run.
		for (int i = 0; i < pickupsPlaced.Length; i++) {
			if (pickupsPlaced[i])
				Destroy(pickupsPlaced[i]);
		}
	
	}

	/// <summary>
	/// Swaps the continue button for revive, stops the active mode's spawning and removes all live
	/// enemies.
	/// </summary>
	public override void PlayerDied () {
		standartContinueB.SetActive(false);
		reviveB.SetActive(true);





		// The coroutine is stopped before enemies are destroyed so no further spawn is added after
		// the list is cleared.
		if (isProgress) {

			if (currentProgessWaveR != null) {
				StopCoroutine(currentProgessWaveR);
			}

			for (int i = 0; i < currentEnemies.Count; i++) {
				Destroy(currentEnemies[i].gameObject);
			}
			currentEnemies.Clear();


		} else {

			if (TimedWaveRoutine != null) {
				StopCoroutine(TimedWaveRoutine);
			}
		
			for (int i = 0; i < currentEnemies.Count; i++) {
				Destroy(currentEnemies[i].gameObject);
			}
		
			currentEnemies.Clear();



			//Congrats Activate
			deathTimedCongrats.SetActive(true);
			deathCongratsLabel.text = enemiesKilledTimely.ToString();
			badgesAlpha.value = 0;
			badgesAlpha.PlayForward();

			for (int i = 0; i < deathCongratsBadges.Length; i++) {
				deathCongratsBadges[i].SetActive(false);
			}

			// Badge bands by kill count: for example, 120 kills fails the tests for under 25, 50
			// and 100 but passes under 150, so badge 3 is shown; 500 or more falls through to
			// badge 7.
			if (enemiesKilledTimely < 25) {
				deathCongratsBadges[0].SetActive(true);
				SteamManager.Instance.GetAchievement(94);
			} else if (enemiesKilledTimely < 50) {
				deathCongratsBadges[1].SetActive(true);
				SteamManager.Instance.GetAchievement(95);
			} else if (enemiesKilledTimely < 100) {
				deathCongratsBadges[2].SetActive(true);
				SteamManager.Instance.GetAchievement(96);
			} else if (enemiesKilledTimely < 150) {
				deathCongratsBadges[3].SetActive(true);
				SteamManager.Instance.GetAchievement(97);
			} else if (enemiesKilledTimely < 200) {
				deathCongratsBadges[4].SetActive(true);
				SteamManager.Instance.GetAchievement(98);
			} else if (enemiesKilledTimely < 300) {
				deathCongratsBadges[5].SetActive(true);
				SteamManager.Instance.GetAchievement(99);
			} else if (enemiesKilledTimely < 500) {
				deathCongratsBadges[6].SetActive(true);
				SteamManager.Instance.GetAchievement(100);
			} else {
				deathCongratsBadges[7].SetActive(true);
				SteamManager.Instance.GetAchievement(101);
			}

			enemiesKilledTimely = 0;
		}

		MusicManager.instance.ActivateSurvivalMood(1);


	}

	/// <summary>
	/// Clears the dead state and moves the player to a fixed arena point before resuming the chosen
	/// mode.
	/// </summary>
	public void OnRevive () {
		

		PlayerScript.instance.m_Player.Dead.Stop(0);
		PlayerScript.instance.tr.position = new Vector3(-19f, 6.3f, -23.8f);



		// Progress mode resumes between waves: the control trigger is enabled so the shop can be
		// reached again, and energy returns to its value at wave start.
		if (isProgress) {
			InterfaceController.instance.ActivatePanel(0);
			PlayerScript.instance.GetComponent<vp_FPInput>().enabled = true;
			InterfaceController.instance.levelEnded = false;
			InterfaceController.instance.ActivatePanel(0);
			controlTrigger.SetActive(true);
			currentEnergy = energySaved;
			PlayerScript.instance.m_Player.SetWeapon.TryStart(2);
			PlayerScript.instance.m_Player.Health.Set(PlayerScript.instance.m_Player.MaxHealth.Get());
			InterfaceController.instance.healthSlider.value = 1f;
			InterfaceController.instance.healthLabel.text = PlayerScript.instance.m_Player.MaxHealth.Get().ToString();
			
		} else {
			// Timed mode cannot resume; a revive starts a fresh timed run with a full reset.
			OnStartTimedNew();
		}

		

	}

	public override void EndLevelTrigger () {		
		base.EndLevelTrigger();
	}

	/// <summary>
	/// Removes the enemy from the live list, then checks for wave completion in progress mode or
	/// counts the kill in timed mode.
	/// </summary>
	public override void EnemyDied (BaseEnemy en) {
		base.EnemyDied(en);

		currentEnemies.Remove(en);

		// The wave coroutine subtracts an enemy's price only after adding it to the list, so while
		// a spawn is pending the budget is still at least one and this test cannot pass early.
		if (currentEnemies.Count == 0 && currentAmount < 1 && isProgress) {
			///WAVE FINISHED
			controlTrigger.SetActive(true);
			MusicManager.instance.ActivateSurvivalMood(1);
			// Waves listed here report an achievement when cleared; any other wave reports none.
			switch (currentProgressWave) {
			case 1:
				SteamManager.Instance.GetAchievement(67);
				break;
			case 2:
				break;
			case 3:
				SteamManager.Instance.GetAchievement(68);
				break;
			case 4:
				break;
			case 5:
				break;
			case 6:
				SteamManager.Instance.GetAchievement(69);
				break;
			case 10:
				SteamManager.Instance.GetAchievement(70);
				break;
			case 12:
				SteamManager.Instance.GetAchievement(71);
				break;
			case 15:
				SteamManager.Instance.GetAchievement(72);
				break;
			case 17:
				SteamManager.Instance.GetAchievement(73);
				break;
			case 20:
				SteamManager.Instance.GetAchievement(74);
				break;
			case 22:
				SteamManager.Instance.GetAchievement(75);
				break;
			case 25:
				SteamManager.Instance.GetAchievement(76);
				break;
			case 27:
				SteamManager.Instance.GetAchievement(77);
				break;
			case 30:
				SteamManager.Instance.GetAchievement(78);
				break;
			case 32:
				SteamManager.Instance.GetAchievement(79);
				break;
			case 34:
				SteamManager.Instance.GetAchievement(80);
				break;
			case 36:
				SteamManager.Instance.GetAchievement(81);
				break;
			case 38:
				SteamManager.Instance.GetAchievement(82);
				break;
			case 40:
				SteamManager.Instance.GetAchievement(83);
				break;
			case 41:
				SteamManager.Instance.GetAchievement(84);
				break;
			case 42:
				SteamManager.Instance.GetAchievement(85);
				break;
			case 43:
				SteamManager.Instance.GetAchievement(86);
				break;
			case 44:
				SteamManager.Instance.GetAchievement(87);
				break;
			case 45:
				SteamManager.Instance.GetAchievement(88);
				break;
			case 46:
				SteamManager.Instance.GetAchievement(89);
				break;
			case 47:
				SteamManager.Instance.GetAchievement(90);
				break;
			case 48:
				SteamManager.Instance.GetAchievement(91);
				break;
			case 49:
				SteamManager.Instance.GetAchievement(92);
				break;
			case 50:
				SteamManager.Instance.GetAchievement(93);
				break;
			default:
				break;
			}
			if (Localization.language == "English") { 
				InterfaceController.instance.BigMessages.Add("Wave " + currentProgressWave + " completed!", Color.white);
				// Reward grows with the wave: clearing wave 5 gives 4 + 5*2 = 14 energy.
				int curEn = 4+currentProgressWave*2;
				currentEnergy += curEn;
				InterfaceController.instance.BigMessages.Add("+" + curEn + " energy.", Color.green);
				currentProgressWave++;
			} else {
				InterfaceController.instance.BigMessages.Add("Волна " + currentProgressWave + " пройдена!", Color.white);
				int curEn = 4+currentProgressWave*2;
				currentEnergy += curEn;
				InterfaceController.instance.BigMessages.Add("+" + curEn + " энергии.", Color.green);
				currentProgressWave++;

			}

			

			// Saved after the increment, so a loaded save resumes at the next wave to be played.
			SaveProgress();
		}


		// Counts every timed-mode kill and refreshes the on-screen counter.
		if (!isProgress) {
			enemiesKilledTimely++;
			InterfaceController.instance.anotherLabel.text = (Localization.language == "English" ? "Enemies killed:": "Врагов убито:")
				+ enemiesKilledTimely.ToString();
		}
	}

	/// <summary>
	/// Opens the between-wave shop: it freezes player input and shows panel 5.
	/// </summary>
	void ActivateProgressMenu () {
		PlayerScript.instance.GetComponent<vp_FPInput>().enabled = false;
		InterfaceController.instance.levelEnded = true;
		InterfaceController.instance.ActivatePanel(5);	
		waveLabel.text = currentProgressWave.ToString();
		curEnergyLabel.text = currentEnergy.ToString();		
		energyLabelPickups.text = currentEnergy.ToString();
		// Each weapon's buy collider is enabled only while that weapon is not owned, so owned
		// weapons cannot be bought again.
		weaponsColliders[0].enabled = !PlayerScript.instance.weapons[2].have;
		weaponsColliders[1].enabled = !PlayerScript.instance.weapons[3].have;
		weaponsColliders[2].enabled = !PlayerScript.instance.weapons[4].have;
		weaponsColliders[3].enabled = !PlayerScript.instance.weapons[5].have;


		
		
	}

	/// <summary>
	/// Starts spawning the current wave from its budget, refills health and tells every placed
	/// pickup that a wave has started.
	/// </summary>
	public void StartNextProgressWave () {
		PlayerScript.instance.GetComponent<vp_FPInput>().enabled = true;
		InterfaceController.instance.levelEnded = false;
		currentProgessWaveR =  StartCoroutine(SurvivalProgressWave(wavesAmounts[currentProgressWave]));
			
		InterfaceController.instance.ActivatePanel(0);
		controlTrigger.SetActive(false);

		PlayerScript.instance.m_Player.Health.Set(PlayerScript.instance.m_Player.MaxHealth.Get());
		InterfaceController.instance.healthSlider.value = 1f;
		InterfaceController.instance.healthLabel.text = PlayerScript.instance.m_Player.MaxHealth.Get().ToString();

		for (int i = 0; i < pickupsPlaced.Length; i++) {
			if (pickupsPlaced[i])
				pickupsPlaced[i].SendMessage("WaveStarted", SendMessageOptions.DontRequireReceiver);
		}

		MusicManager.instance.ActivateSurvivalMood(currentProgressWave);

		// Recorded after the shop is closed, so OnRevive restores energy as it stood at the start
		// of this wave.
		energySaved = currentEnergy;
	}

	/// <summary>
	/// Each weapon purchase checks and deducts a fixed cost (15, 25, 40 or 75 energy), then
	/// disables that weapon's buy collider.
	/// </summary>
	public void OnBuyDynamite () {
		if (currentEnergy >= 15) {
			currentEnergy -= 15;
			curEnergyLabel.text = currentEnergy.ToString();		
			energyLabelPickups.text = currentEnergy.ToString();
			PlayerScript.instance.weapons[2].have = true;
			weaponsColliders[0].enabled = !PlayerScript.instance.weapons[2].have;
		}
	} 

	public void OnBuymp40 () {
		if (currentEnergy >= 25) {
			currentEnergy -= 25;
			curEnergyLabel.text = currentEnergy.ToString();		
			energyLabelPickups.text = currentEnergy.ToString();
			PlayerScript.instance.weapons[3].have = true;
			weaponsColliders[1].enabled = !PlayerScript.instance.weapons[3].have;
		}
	}

	public void OnBuyGrenadelauncher () {
		if (currentEnergy >= 40) {
			currentEnergy -= 40;
			curEnergyLabel.text = currentEnergy.ToString();		
			energyLabelPickups.text = currentEnergy.ToString();
			PlayerScript.instance.weapons[4].have = true;
			weaponsColliders[2].enabled = !PlayerScript.instance.weapons[4].have;
		}
	}

	public void OnBuyEnergyGun () {
		if (currentEnergy >= 75) {
			currentEnergy -= 75;
			curEnergyLabel.text = currentEnergy.ToString();		
			energyLabelPickups.text = currentEnergy.ToString();
			PlayerScript.instance.weapons[5].have = true;
			weaponsColliders[3].enabled = !PlayerScript.instance.weapons[5].have;
		}
	}

	/// <summary>
	/// Buys one energy core for 25 energy.
	/// </summary>
	public void OnBuyCore () {
		if (currentEnergy >= 25) {
			currentEnergy -= 25;
			curEnergyLabel.text = currentEnergy.ToString();		
			energyLabelPickups.text = currentEnergy.ToString();
			currentEnergyCores++;
		}
	}

	/// <summary>
	/// Enters pickup placement: the player is hidden, the overview camera is shown, and any earlier
	/// slot choice is cleared.
	/// </summary>
	public void OnActivatePickupManage () {
		PlayerScript.instance.gameObject.SetActive(false);
		pickupsCamera.SetActive(true);
		pickupPlaceParent.SetActive(true);
		InterfaceController.instance.ActivatePanel(7);
		pickupButtonPanel.SetActive(false);
		pickupPlaceChosen = -1;
	}

	/// <summary>
	/// Leaves placement, returns to the shop panel and turns off the selected slot's highlight.
	/// </summary>
	public void OnExitPickupManager () {
		PlayerScript.instance.gameObject.SetActive(true);
		pickupsCamera.SetActive(false);
		pickupPlaceParent.SetActive(false);
		InterfaceController.instance.ActivatePanel(5);

		if (pickupPlaceChosen >= 0) {
			GameObject high = pickupsPlaces[pickupPlaceChosen].Find("highlight").gameObject;
			MeshRenderer rend = high.GetComponent<MeshRenderer>();
			rend.enabled = false;
		}
	}

	/// <summary>
	/// Button names must be plain integers; they select the tooltip by pickup type.
	/// </summary>
	public void OnPickupHighlight (GameObject go) {
		int number = Convert.ToInt32(go.name);
		pickupTooltipLabel.text = (Localization.language == "English") ? pTolls[number] : pToolsRus[number];	
	}

	public void OnPickupClear () {
		pickupTooltipLabel.text = string.Empty;
	}

	/// <summary>
	/// Buying needs a selected slot, enough energy and an empty slot; otherwise the click does
	/// nothing.
	/// </summary>
	public void OnPickupChoose (GameObject go) {
		int number = Convert.ToInt32(go.name);
		if (pickupPlaceChosen >= 0 && currentEnergy >= pickupsPrices[number] && pickupsPlaced[pickupPlaceChosen] == null) {
			///Buy
			currentEnergy -= pickupsPrices[number];
			energyLabelPickups.text = currentEnergy.ToString();
			curEnergyLabel.text = currentEnergy.ToString();

			// The new pickup takes the slot's position with identity rotation; the slot is then
			// deselected.
			GameObject newObj = Instantiate(pickupsPrefabs[number], pickupsPlaces[pickupPlaceChosen].position, Quaternion.identity) as GameObject;
			pickupsPlaced[pickupPlaceChosen] = newObj;

			GameObject high = pickupsPlaces[pickupPlaceChosen].Find("highlight").gameObject;
			MeshRenderer rend = high.GetComponent<MeshRenderer>();
			rend.enabled = false;
			pickupButtonPanel.SetActive(false);
			pickupPlaceChosen = -1;

			levelSoundsSource.PlayOneShot(levelSounds[0]);
		}
	}

	/// <summary>
	/// Moves the highlight from the old slot to slot n and shows the buy panel.
	/// </summary>
	public void OnPickupPlaceChoose (int n) {
		if (pickupPlaceChosen >= 0)  {
			GameObject high = pickupsPlaces[pickupPlaceChosen].Find("highlight").gameObject;
			MeshRenderer rend = high.GetComponent<MeshRenderer>();
			rend.enabled = false;
		}

		pickupButtonPanel.SetActive(true);
	
		pickupPlaceChosen = n;

		if (pickupPlaceChosen >= 0)  {
			GameObject high = pickupsPlaces[pickupPlaceChosen].Find("highlight").gameObject;
			MeshRenderer rend = high.GetComponent<MeshRenderer>();
			rend.enabled = true;
		}

		if (pickupsPlaced[n])  {
			// Unity names instances "<prefab>(Clone)", so the type is read from the first
			// character; prefab names must therefore start with a single-digit type index.
			int typeOfPick = Convert.ToInt32(pickupsPlaced[n].name.Remove(1));

			int tempPrice = pickupsPrices[typeOfPick];
			sellPriceLabel.text = tempPrice.ToString();
		}
		levelSoundsSource.PlayOneShot(levelSounds[1]);
	}

	/// <summary>
	/// Selling refunds the full price, frees the slot and deselects it.
	/// </summary>
	public void OnSellPickup () {
		if (pickupPlaceChosen >= 0 && pickupsPlaced[pickupPlaceChosen])  {
			int typeOfPick = Convert.ToInt32(pickupsPlaced[pickupPlaceChosen].name.Remove(1));

			int tempPrice = pickupsPrices[typeOfPick];

			currentEnergy += tempPrice;

			energyLabelPickups.text = currentEnergy.ToString();
			curEnergyLabel.text = currentEnergy.ToString();

			Destroy(pickupsPlaced[pickupPlaceChosen]);

			pickupsPlaced[pickupPlaceChosen] = null;

			GameObject high = pickupsPlaces[pickupPlaceChosen].Find("highlight").gameObject;
			MeshRenderer rend = high.GetComponent<MeshRenderer>();
			rend.enabled = false;
			pickupButtonPanel.SetActive(false);
			pickupPlaceChosen = -1;

		}

	}


	public override void FinishWave (int number) {
		base.FinishWave(number);
	}
	
	/// <summary>
	/// Trigger 0 opens the between-wave shop; other trigger numbers only reach the base handler.
	/// </summary>
	public override void LevelTriggerEntered (LevelTrigger trigger) {
		base.LevelTriggerEntered(trigger);
		int number = trigger.number;
		switch (number) {
		case 0:
			ActivateProgressMenu();
			break;
		default:
			break;
		}
	}
	
	public override void NoStartCutscene () {
		base.NoStartCutscene();
	}
	
	public override void SaveCheckpoint (int number) {
		base.SaveCheckpoint(number);
	}
	
	/// <summary>
	/// Input stays off until a mode is chosen from panel 6.
	/// </summary>
	public override void Start () {
		base.Start();
		PlayerScript.instance.GetComponent<vp_FPInput>().enabled = false;
		InterfaceController.instance.levelEnded = true;

		// A save looks like "<state>+<wave>;<slot entries>"; only the wave number is read here,
		// for the load label.
		if (PlayerPrefs.HasKey("SurvivalProgress")) {
			loadedProgressData = PlayerPrefs.GetString("SurvivalProgress");
			string [] dataParts = loadedProgressData.Split(new char [] {'+'});
			string [] dateParts2 = dataParts[1].Split(new char [] {';'});
			loadSurvivalWaveLabel.text = dateParts2[0];
		} else {
			loadProgressButton.SetActive(false);
		}

		InterfaceController.instance.ActivatePanel(6);
	}
	
	public override void StartCutscene () {
		base.StartCutscene();
	}
	
	public override void Update () {
		base.Update();
	}

	/// <summary>
	/// Spends the budget in a loop: it picks a random eligible type, shows the spawn effect, spawns
	/// the enemy 1.5 s later, then waits 2 s, so one spawn takes about 3.5 s.
	/// </summary>
	IEnumerator SurvivalProgressWave (float amount) {
		currentAmount = amount;
		while (currentAmount >= 1) {
			int chosenType = 0;
			// This retry loop does not yield, so for every budget of one or more that can remain,
			// progressEnemies must hold a type that fits it and the current wave window.
			while (true) {
				chosenType = UnityEngine.Random.Range(0, progressEnemies.Length);
				if (currentAmount >= progressEnemies[chosenType].priceToSpawn 
				    && currentProgressWave >= progressEnemies[chosenType].minWaveToStart 
				    && currentProgressWave < progressEnemies[chosenType].maxWaveToEnd) break;
			}

			Transform spawnPos = null;
			spawnPos = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)];

			// Jitters the spawn point by up to one unit on X and Z so repeated spawns at one point
			// spread out.
			Vector3 pos = spawnPos.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f));

			Instantiate(spawnEffect, pos, Quaternion.identity);
			
			yield return new WaitForSeconds(1.5f);

			GameObject newEnemy = Instantiate(progressEnemies[chosenType].prefab, pos, Quaternion.identity) as GameObject;
			BaseEnemy be = newEnemy.GetComponent<BaseEnemy>();
			be.SpawnDelay();
			currentEnemies.Add(be);		
			// For example, a budget of 10 with a price-3 type leaves 7, then 4, then 1, then -2
			// and the loop ends.
			currentAmount -= progressEnemies[chosenType].priceToSpawn;
			be.OnAggro();
			be.createBodyDecals = false;

			// Shooter AIs get this arena's fight positions.
			ShooterSoldierAi sai = newEnemy.GetComponent<ShooterSoldierAi>();
			if (sai) {
				sai.fightPositions = this.fightPositions;
			}

			ShooterRocketFlyer rai = newEnemy.GetComponent<ShooterRocketFlyer>();
			if (rai) {
				rai.fightPositions = this.fightPositions;
			}

			yield return new WaitForSeconds(2);

		}
		
	}

	/// <summary>
	/// Shows a 15-second countdown, then spawns random timed enemies until stopped. The gap starts
	/// at 2 s and drops by 0.1 s per spawn, down to 0.1 s after about 19 spawns.
	/// </summary>
	IEnumerator TimedWave () {
		float cooldown = 2;

		for (int i = 15; i > 0 ; i--) {
			InterfaceController.instance.anotherLabel.text = ((Localization.language == "English") ? "Preparation:" : "Подготовка:") + i;
			yield return new WaitForSeconds (1);
		}
		InterfaceController.instance.anotherLabel.text = string.Empty;
		
		while (true) {
			
			int type = UnityEngine.Random.Range(0, timedEnemiesPrefabs.Length);

			Transform spawnPos = null;
			spawnPos = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)];

			Vector3 pos = spawnPos.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f));
			
			Instantiate(spawnEffect, pos, Quaternion.identity);
			
			yield return new WaitForSeconds(1.5f);
			
			GameObject newEnemy = Instantiate(timedEnemiesPrefabs[type], pos, Quaternion.identity) as GameObject;
			BaseEnemy be = newEnemy.GetComponent<BaseEnemy>();
			be.SpawnDelay();
			currentEnemies.Add(be);		
			be.OnAggro();
			be.createBodyDecals = false;
			ShooterSoldierAi sai = newEnemy.GetComponent<ShooterSoldierAi>();
			if (sai) {
				sai.fightPositions = this.fightPositions;
			}
			
			ShooterRocketFlyer rai = newEnemy.GetComponent<ShooterRocketFlyer>();
			if (rai) {
				rai.fightPositions = this.fightPositions;
			}
			
			cooldown = Mathf.Max(0.1f, cooldown - 0.1f);
			yield return new WaitForSeconds(cooldown);
			
		}

	}

	/// <summary>
	/// Builds "&lt;base state&gt;+&lt;wave&gt;;" followed by one entry per slot: the pickup's type
	/// digit or "n" when empty.
	/// </summary>
	public void SaveProgress () {
		string _Data = LevelManagerBase.GetState(0);
		_Data += "+";
		_Data += currentProgressWave + ";";
		for (int i = 0; i < pickupsPlaced.Length; i++) {
			if (pickupsPlaced[i]) {
				string numToSave = pickupsPlaced[i].name.Remove(1);
				_Data += numToSave + ";";
			} else {
				_Data += "n" + ";";
			}
		}
		PlayerPrefs.SetString("SurvivalProgress", _Data);
	}

	/// <summary>
	/// Restores base player state, the wave number and placed pickups, then enables the control
	/// trigger so the next wave starts from the shop.
	/// </summary>
	public void LoadProgress () {
		string [] partsSplit = loadedProgressData.Split(new char [] {'+'});
		LevelManagerBase.SetPlayerState(partsSplit[0]);

		string [] pickupsString = partsSplit[1].Split(new char [] {';'});

		currentProgressWave = Convert.ToInt32(pickupsString[0]);

		PlayerScript.instance.GetComponent<vp_FPInput>().enabled = true;
		InterfaceController.instance.levelEnded = false;
		InterfaceController.instance.ActivatePanel(0);
		controlTrigger.SetActive(true);
		GameObject tempPick = null;
		// Entries 1 to 35 map to slots 0 to 34, so the save must hold at least 35 slot entries.
		for (int i = 1; i < 36; i++) {
			if (pickupsString[i] != "n")  {
				int pickType = Convert.ToInt32(pickupsString[i]);
				tempPick = Instantiate(pickupsPrefabs[pickType], pickupsPlaces[i - 1].position, Quaternion.identity) as GameObject;
				pickupsPlaced[i - 1] = tempPick;
			}
		}

	}

	#endregion
}
