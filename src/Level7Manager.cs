/*
 * Scripts one level through numbered triggers: Start sets the first mission text and shows the
 * level map, the opening cutscene or its skip sets calm music, and LevelTriggerEntered maps each
 * trigger number to an event. Events wake pre-placed scorpion groups, start base-class waves, run
 * flyer-spawning coroutines, award secrets and save checkpoints. The public End methods undo what
 * a wave switched on, restore calm music and, for most of them, save the next checkpoint.
 * NearMountainsWave adds its enemies to wavesDatabase[1] and lowers that entry's current sub-wave
 * counter. LastWaveInsects spawns flyers that join no wave list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Level7Manager : LevelManagerBase
{		
	/// <summary>
	/// Player components switched off for the opening cutscene so the animator alone moves the
	/// player; StartCutsceneRoutine turns them back on after five seconds.
	/// </summary>
	public vp_FPController playerController;
	public vp_FPCamera playerCameraScript;
	public vp_FPInput playerInput;
	public Animator playerAnimator;
	public GameObject teleportEfect;

	/// <summary>
	/// Scorpion groups placed in the scene; triggers 0, 1 and 2 wake the first three, and
	/// scorpions4 joins the mountain wave, where each member lowers the wavesDatabase[1] counter.
	/// </summary>
	public InsectScorpion[] scorpions1;
	public InsectScorpion[] scorpions2;
	public InsectScorpion[] scorpions3;
	public InsectScorpion[] scorpions4;
	/// <summary>
	/// Spawn points and fight targets for the flyers of LastWaveInsects; the spawn array must not
	/// be empty, because Random.Range(0, Length) is used directly as an index.
	/// </summary>
	public Transform[] lastWaveInsectsSpawn;
	public Transform[] lastWaveInsectsFightPositions;

	public override void Awake ()
	{
		base.Awake();
	}
	
	public override void Start ()
	{
		base.Start();

		InterfaceController.instance.missionsGos[0].SetActive(true);
		// Any language other than "English" gets the Russian text, here and in every other message
		// this class shows.
		InterfaceController.instance.missions[0].text = Localization.language == "English" ? "Find enter to the Sleep chambers" : "Найдите путь к Комнатам Сна.";

		InterfaceController.instance.levelsMaps[6].SetActive(true);
	}
	
	IEnumerator StartCutsceneRoutine ()
    {      		
		// Disabling this component stops its Update but not the coroutines it started, so this
		// routine keeps running and re-enables the component itself.
		playerController.enabled = false;
		playerCameraScript.enabled = false;
		playerInput.enabled = false;
		this.enabled = false;

		// The animator drives the player during the arrival; afterwards it is disabled and its
		// component destroyed, so it cannot move the player again.
		playerAnimator.enabled = true;
		
		Instantiate(teleportEfect, new Vector3(-1896.84f, 17.05f, -572.4f), Quaternion.Euler(-90, 0, 0));
		// Hides the first UI panel for the cutscene; it is shown again once control returns.
		InterfaceController.instance.panels[0].gameObject.SetActive(false);

		yield return new WaitForSeconds(5);

		this.enabled = true;
		
		playerController.enabled = true;
		playerCameraScript.enabled = true;
		playerInput.enabled = true;

		playerAnimator.enabled = false;
		Destroy(playerAnimator);

		InterfaceController.instance.panels[0].gameObject.SetActive(true);

		MusicManager.instance.ActivateMood(MusicMood.Calm, 7);

		yield return new WaitForSeconds(0.5f);

		// Selects weapon slot 2 half a second after control returns.
		PlayerScript.instance.m_Player.SetWeapon.TryStart(2);

		yield return new WaitForSeconds(1.5f);

		// Dialogue starts 7 seconds into the cutscene (5 + 0.5 + 1.5), and the next two lines
		// follow at 14.5 and 16.5 seconds. In both branches, each AddStoryDialogue index matches
		// the voice line called just before it.
		if(Localization.language == "English")
		{
			InterfaceController.instance.AddVoiceMessage("We're here. A homeworld of The Putrid.", 6, true);
			AddStoryDialogue(0);

			yield return new WaitForSeconds(7.5f);

			InterfaceController.instance.AddVoiceMessage("What a shithole.", 1.6f);
			AddStoryDialogue(1);

			yield return new WaitForSeconds(2);

			InterfaceController.instance.AddVoiceMessage("We teleported near the entrance to the Sleep chambers. This is a massive building, where all of The Putrid are now. Go there.", 13, true);
			AddStoryDialogue(2);
		}
		else
		{
			InterfaceController.instance.AddVoiceMessage("Наконец-то, мы здесь. Родной мир Гнилых.", 6, true);
			AddStoryDialogue(0);

			yield return new WaitForSeconds(7.5f);

			InterfaceController.instance.AddVoiceMessage("Ну и помойка", 1.6f);
			AddStoryDialogue(1);

			yield return new WaitForSeconds(2);

			InterfaceController.instance.AddVoiceMessage("Мы появились рядом со входом в Комнаты Сна. Это массивное здание, где сконцентрированы большинство Гнилых. Направляйся туда.", 13, true);
			AddStoryDialogue(2);
		}
    }
	
	public override void Update()
	{
		base.Update();
	}
	
	public override void StartCutscene ()
	{
		base.StartCutscene();
		
		StartCoroutine(StartCutsceneRoutine());
	}

	public override void NoStartCutscene ()
	{
		base.NoStartCutscene();

		MusicManager.instance.ActivateMood(MusicMood.Calm, 7);
	}
	
	public override void LevelTriggerEntered(LevelTrigger trigger)
	{
		base.LevelTriggerEntered(trigger);

		// Deactivating the trigger first means a disabled GameObject's collider raises no further
		// events, so each trigger fires once.
		trigger.gameObject.SetActive(false);

		switch(trigger.number)
		{
			// Cases 0 to 2 each switch on one scorpion group and call GroundBlast on every member;
			// these scorpions are not added to any wave list.
			case 0:
				for (int i = 0; i < scorpions1.Length; i++)
                {
					scorpions1[i].gameObject.SetActive(true);
					scorpions1[i].GroundBlast();
				}
			break;
			
			case 1:
				for (int i = 0; i < scorpions2.Length; i++)
                {
					scorpions2[i].gameObject.SetActive(true);
					scorpions2[i].GroundBlast();
				}
			break;
			
			case 2:
				for (int i = 0; i < scorpions3.Length; i++)
                {
					scorpions3[i].gameObject.SetActive(true);
					scorpions3[i].GroundBlast();
				}
			break;

			// Starts wave 0 and shows allGos[4]; EndWave1 later hides it, restores calm music and
			// saves checkpoint 1.
			case 3:
				StartCoroutine(Wave(0));

				MusicManager.instance.ActivateMood(MusicMood.Battle, 7);

				allGos[4].SetActive(true);
			break;
			
			// The mountain wave is spawned by NearMountainsWave instead of Wave;
			// EndNearMountainWave later saves checkpoint 3.
			case 4:
				StartCoroutine(NearMountainsWave());

				MusicManager.instance.ActivateMood(MusicMood.Battle, 7);
			break;
			
			case 5:
				StartCoroutine(Wave(2));

				MusicManager.instance.ActivateMood(MusicMood.Battle, 7);
			break;
			
			// Wave 3 and the flyer stream run side by side, and the stream's flyers are never
			// counted in a wave list.
			case 6:
				StartCoroutine(Wave(3));

				StartCoroutine(LastWaveInsects());

				MusicManager.instance.ActivateMood(MusicMood.Battle, 7);
			break;
			
			case 7:
				EndLevelTrigger();
			break;
			
			// Cases 8 to 11 are the four secrets; each shows the same green message and grants its
			// own achievement number.
			case 8:
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2);
				SteamManager.Instance.GetAchievement(116);
			break;
			
			case 9:
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2);
				SteamManager.Instance.GetAchievement(117);
			break;
			
			case 10:
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2);
				SteamManager.Instance.GetAchievement(118);
			break;
			
			case 11:
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2);
				SteamManager.Instance.GetAchievement(119);
			break;
			
			// Trigger 12 saves checkpoint 2, between the checkpoints saved by EndWave1 (1) and
			// EndNearMountainWave (3).
			case 12:
				SaveCheckpoint(2);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);
			break;
		}
	}

	/// <summary>
	/// Spawns the mountain wave into wavesDatabase[1] in three batches: 5 flyers, then the
	/// scorpions4 group after 4 seconds, then 8 more flyers after another 10 seconds. Each flyer
	/// takes at least a frame plus 1.5 seconds, so the first batch lasts about 7.5 seconds.
	/// </summary>
	IEnumerator NearMountainsWave()
    {
		for (int i = 0; i < 5; i++)
        {
        	// WaitForSeconds(0) still yields, so each spawn begins on a later frame.
        	yield return new WaitForSeconds(0);
        	
        	Transform spawnPos = null;
        	// Random.Range with ints excludes the upper bound, so any index from 0 to Length - 1
        	// can come up; the array must hold at least one point.
        	spawnPos = wavesDatabase[1].spawnPositions[Random.Range(0, wavesDatabase[1].spawnPositions.Length)];
        	
            Instantiate(spawnEffect, spawnPos.position, Quaternion.identity);

            yield return new WaitForSeconds(1.5f);

            // The enemy appears at the same point as the effect, after the effect has played for
            // 1.5 seconds.
            GameObject newEnemy = Instantiate(wavesDatabase[1].enemies[0], spawnPos.position, Quaternion.identity);
            
            InsectFlying insScript = newEnemy.GetComponent<InsectFlying>();
            
            insScript.SpawnDelay();
            
            wavesDatabase[1].currentEnemies.Add(insScript);
            // The sub-wave counter falls once the enemy is in the list, so a kill during the
            // 1.5-second spawn effect delay cannot end the wave before it appears. For example, 5
            // flyers plus 3 scorpions plus 8 flyers lowers it by 16.
            wavesDatabase[1].subWaves[wavesDatabase[1].currentSubWave]--;
            
            insScript.OnAggro();
            insScript.fightPositions = wavesDatabase[1].fightPositions;
        }	

        yield return new WaitForSeconds(4);

		for (int i = 0; i < scorpions4.Length; i++)
        {
			scorpions4[i].gameObject.SetActive(true);
			scorpions4[i].GroundBlast();
			
			wavesDatabase[1].currentEnemies.Add(scorpions4[i]);
			// Each scorpion lowers the same counter the flyers do, one step per member of
			// scorpions4.
			wavesDatabase[1].subWaves[wavesDatabase[1].currentSubWave]--;
		}	

        yield return new WaitForSeconds(10);

		for (int i = 0; i < 8; i++)
        {
        	yield return new WaitForSeconds(0);
        	
        	Transform spawnPos = null;
        	spawnPos = wavesDatabase[1].spawnPositions[Random.Range(0, wavesDatabase[1].spawnPositions.Length)];
        	
            Instantiate(spawnEffect, spawnPos.position, Quaternion.identity);

            yield return new WaitForSeconds(1.5f);

            GameObject newEnemy = Instantiate(wavesDatabase[1].enemies[0], spawnPos.position, Quaternion.identity);
            
            InsectFlying insScript = newEnemy.GetComponent<InsectFlying>();
            
            insScript.SpawnDelay();
            
            wavesDatabase[1].currentEnemies.Add(insScript);
            wavesDatabase[1].subWaves[wavesDatabase[1].currentSubWave]--;
            
            insScript.OnAggro();
            insScript.fightPositions = wavesDatabase[1].fightPositions;
        }
    }

	/// <summary>
	/// Closes wave 0: hides the allGos[4] shown by trigger 3, returns to calm music and saves
	/// checkpoint 1 with the usual message.
	/// </summary>
	public void EndWave1()
	{
		allGos[4].SetActive(false);

		MusicManager.instance.ActivateMood(MusicMood.Calm, 7);

		SaveCheckpoint(1);
		InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);
	}
	
	public void EndNearMountainWave()
	{
		MusicManager.instance.ActivateMood(MusicMood.Calm, 7);

		SaveCheckpoint(3);
		InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);
	}
	
	/// <summary>
	/// Shows allGos[8] and saves checkpoint 4 but leaves the current music mood unchanged.
	/// </summary>
	public void EndWave3()
	{
		allGos[8].SetActive(true);

		SaveCheckpoint(4);
		InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);
	}
	
	/// <summary>
	/// Shows allGos[9] and returns to calm music; no checkpoint is saved here.
	/// </summary>
	public void EndLastWave()
	{
		allGos[9].SetActive(true);

		MusicManager.instance.ActivateMood(MusicMood.Calm, 7);
	}
	
	/// <summary>
	/// Sends 12 flyers, one every 2 seconds (about 24 seconds in all), with no spawn effect. They
	/// use the wave 1 flyer prefab but are added to no currentEnemies list or sub-wave counter.
	/// </summary>
	IEnumerator LastWaveInsects()
    {
		for (int i = 0; i < 12; i++)
        {
        	yield return new WaitForSeconds(2);
        	
        	Transform spawnPos = null;
        	spawnPos = lastWaveInsectsSpawn[Random.Range(0, lastWaveInsectsSpawn.Length)];

            GameObject newEnemy = Instantiate(wavesDatabase[1].enemies[0], spawnPos.position, Quaternion.identity);
            
            InsectFlying insScript = newEnemy.GetComponent<InsectFlying>();
            
            insScript.SpawnDelay();
            
            insScript.OnAggro();
            insScript.fightPositions = lastWaveInsectsFightPositions;
        }
    }
	
	public override void EndLevelTrigger ()
	{
		base.EndLevelTrigger();
		
		SteamManager.Instance.GetAchievement(122);
		
		// The checks add up: difficulty 3 grants achievements 122, 123 and 124, and difficulty 2
		// grants only 122 and 123.
		if(currentDifficulty >= 2)
		{
			SteamManager.Instance.GetAchievement(123);
		}
		
		if(currentDifficulty >= 3)
		{
			SteamManager.Instance.GetAchievement(124);
		}
	}
}
