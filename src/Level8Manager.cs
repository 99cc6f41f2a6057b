/*
 * Scripts a level through numbered triggers. Each trigger number can switch on objects in allGos,
 * start a base-class wave or a spawn coroutine, change the music mood, save a checkpoint, open a
 * passage or mark a secret. Spawn coroutines place enemies at random points after a 1.5-second
 * spawn effect, and only SpawnLastEnemies adds its enemies to a wave list. The public EndWave
 * methods hide what their trigger showed and return calm music; some also open an occlusion
 * portal, stop the guard platform or save a checkpoint.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Level8Manager : LevelManagerBase
{
	//Stage 1
	public Transform[] group1Spawns;
	/// <summary>
	/// Fight targets for the group 1 daemons that carry ShooterSoldierAi.
	/// </summary>
	public Transform[] groups12FightPositions;
	/// <summary>
	/// Push effect shown by trigger 2, plus enemy prefabs: daemon and spider for group 1, eye for
	/// every eye spawn, and bug for the last room.
	/// </summary>
	public GameObject pushEffect;
	public GameObject daemon;
	public GameObject spider;
	public GameObject eye;
	public GameObject bug;

	//Stage 2
	public Transform[] eyesSpawnMain;
	public Transform[] eyesFightPosMain;

	//Stage 3
	public Transform[] eyesSpawnAS;
	public Transform[] eyesFightPosAs;

	//Stage 4
	public Transform[] lastRoomSpawn;
	public Transform[] lastRoomFP;
	/// <summary>
	/// Raised by trigger 2 and stopped by EndWave2; NoStartCutscene hides it when allGos[3] is
	/// already inactive.
	/// </summary>
	public GuardPlatform platform;
	
	public override void Start ()
	{
		base.Start();
		
		MusicManager.instance.ActivateMood(MusicMood.Calm, 8);

		InterfaceController.instance.levelsMaps[7].SetActive(true);
	}
	
	public override void StartCutscene ()
	{
		base.StartCutscene();
	}
	
	public override void NoStartCutscene ()
	{
		base.NoStartCutscene();

		// EndWave2 deactivates allGos[3] when it stops the platform; if allGos[3] is already
		// inactive here, the platform is hidden to match.
		if(!allGos[3].activeSelf)
		{
			platform.gameObject.SetActive(false);
		}
	}
	
	public override void LevelTriggerEntered(LevelTrigger trigger)
	{
		base.LevelTriggerEntered(trigger);

		// Disabled first, so each trigger fires at most once while its object stays inactive.
		trigger.gameObject.SetActive(false);

		switch(trigger.number)
		{
			case 0:
				StartCoroutine(SpawnGroup1());

				MusicManager.instance.ActivateMood(MusicMood.Tension, 8);
			break;

			case 1:
				// Wave 0 keeps allGos[8] and [9] shown until EndWave1 hides them; the music mood
				// is left unchanged.
				StartCoroutine(Wave(0));
				
				allGos[8].SetActive(true);
				allGos[9].SetActive(true);
			break;
			
			case 2:
				MusicManager.instance.ActivateMood(MusicMood.Battle, 8);

				allGos[6].SetActive(true);
				allGos[7].SetActive(true);

				StartCoroutine(Wave(1));
				StartCoroutine(SpawnEyesMainRoom());

				// Trigger 2 also raises the guard platform and knocks the player back with a force
				// of (-0.75, 0.2, 0), mostly along negative X, while the push effect plays.
				platform.Activate();	

				PlayerScript.instance.m_Player.ForceImpact.Send(new Vector3(-0.75f, 0.2f, 0));
				pushEffect.SetActive(true);
			break;
			
			case 3:
				MusicManager.instance.ActivateMood(MusicMood.Battle, 8);

				allGos[5].SetActive(true);

				StartCoroutine(Wave(2));
				StartCoroutine(SpawnEyesAfterSkull());
			break;
			
			case 4:
				MusicManager.instance.ActivateMood(MusicMood.Tension, 8);

				// Trigger 4 starts no base wave; SpawnLastEnemies counts its own spawns in
				// wavesDatabase[3].
				allGos[0].SetActive(true);
				allGos[4].SetActive(true);

				StartCoroutine(SpawnLastEnemies());
			break;
			
			// Cases 5 to 7 save checkpoints 1, 2 and 4; EndWave2 and EndWave3 save 3 and 5.
			case 5:
				SaveCheckpoint(1);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);
			break;
			
			case 6:
				SaveCheckpoint(2);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);
			break;
			
			case 7:
				SaveCheckpoint(4);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);
			break;
			
			case 8:
				EndLevelTrigger();
			break;
			
			case 9:
				// Opens the occlusion portal before hiding the object so culling no longer hides
				// what lies behind it, then plays the first level sound.
				allGos[1].GetComponent<OcclusionPortal>().open = true;
				allGos[1].SetActive(false);

				levelSoundsSource.PlayOneShot(levelSounds[0]);
			break;
			
			// Cases 10 to 13 are secrets; each shows the same green message and grants its own
			// achievement number.
			case 10:
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2);
				SteamManager.Instance.GetAchievement(125);
			break;
			
			case 11:
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2);
				SteamManager.Instance.GetAchievement(126);
			break;
			
			case 12:
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2);
				SteamManager.Instance.GetAchievement(127);
			break;
			
			case 13:
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2);
				SteamManager.Instance.GetAchievement(128);
			break;
		}
	}

	/// <summary>
	/// Plays a spawn effect at every group1Spawns point, waits 1.5 seconds, then places 6 daemons
	/// at points 0 to 5 and one spider at point 6, so the array needs at least 7 entries. None of
	/// these enemies join a wave list.
	/// </summary>
	IEnumerator SpawnGroup1()
    {
        for (int i = 0; i < group1Spawns.Length; i++)
        {
            Instantiate(spawnEffect, group1Spawns[i].position, Quaternion.identity);
        }

        yield return new WaitForSeconds(1.5f);

        for (int i = 0; i < 6; i++)
        {
			GameObject newEnemy = Instantiate(daemon, group1Spawns[i].position, Quaternion.identity);
			BaseEnemy be = newEnemy.GetComponent<BaseEnemy>();

			be.SpawnDelay();
			be.OnAggro();

			// Only daemons that carry ShooterSoldierAi get fight positions; the others are left
			// unchanged.
			ShooterSoldierAi ssai = newEnemy.GetComponent<ShooterSoldierAi>();
			
			if(ssai)
			{
				ssai.fightPositions = groups12FightPositions;
			}
        }
		
		// First Spider
		
		GameObject firstSpider = Instantiate(spider, group1Spawns[6].position, Quaternion.identity);
		BaseEnemy be2 = firstSpider.GetComponent<BaseEnemy>();

		be2.SpawnDelay();
		be2.OnAggro();
    }

	/// <summary>
	/// Spawns eight eyes at random main-room points, outside any wave list. The first appears 6.5
	/// seconds after the trigger, and each later one 6.5 seconds after the last (1.5 seconds of
	/// effect plus a 5-second gap), so the eighth appears at 52 seconds.
	/// </summary>
	IEnumerator SpawnEyesMainRoom()
    {
		yield return new WaitForSeconds(5);
		
		for (int i = 0; i < 8; i++)
        {
			Vector3 pos = eyesSpawnMain[Random.Range(0, eyesSpawnMain.Length)].position;

            Instantiate(spawnEffect, pos, Quaternion.identity);

            yield return new WaitForSeconds(1.5f);

            GameObject newEye = Instantiate(eye, pos, Quaternion.identity);

            AlienEye eyeScript = newEye.GetComponent<AlienEye>();

            eyeScript.OnAggro();
			eyeScript.fightPositions = eyesFightPosMain;

			yield return new WaitForSeconds(5);
        }
    }
	
	/// <summary>
	/// Follows the same pattern with six eyes at the after-skull points, so the last one appears at
	/// 39 seconds.
	/// </summary>
	IEnumerator SpawnEyesAfterSkull()
    {
		yield return new WaitForSeconds(5);
		
		for (int i = 0; i < 6; i++)
        {
			Vector3 pos = eyesSpawnAS[Random.Range(0, eyesSpawnAS.Length)].position;

            Instantiate(spawnEffect, pos, Quaternion.identity);

            yield return new WaitForSeconds(1.5f);

            GameObject newEye = Instantiate(eye, pos, Quaternion.identity);

            AlienEye eyeScript = newEye.GetComponent<AlienEye>();

            eyeScript.OnAggro();
			eyeScript.fightPositions = eyesFightPosAs;

			yield return new WaitForSeconds(5);
        }
    }
	
	/// <summary>
	/// After 4 seconds, runs 13 rounds that each spawn an eye and then a bug at random lastRoomFP
	/// points, taking 7 seconds per round and about 95 seconds in all. Every enemy is added to
	/// wavesDatabase[3] and lowers subWaves[0], always index 0, so the counter drops by 26.
	/// </summary>
	IEnumerator SpawnLastEnemies()
    {
		yield return new WaitForSeconds(4);
		
		for (int i = 0; i < 13; i++)
        {
			// Spawn points come from the same array that every spawned enemy then uses as its
			// fight targets.
			Vector3 pos = lastRoomFP[Random.Range(0, lastRoomFP.Length)].position;

            Instantiate(spawnEffect, pos, Quaternion.identity);

            yield return new WaitForSeconds(1.5f);

            GameObject newEye = Instantiate(eye, pos, Quaternion.identity);

            AlienEye eyeScript = newEye.GetComponent<AlienEye>();

            eyeScript.OnAggro();
			eyeScript.fightPositions = lastRoomFP;
			
			wavesDatabase[3].currentEnemies.Add(eyeScript);
			wavesDatabase[3].subWaves[0]--;
			
			yield return new WaitForSeconds(2);
			
			pos = lastRoomFP[Random.Range(0, lastRoomFP.Length)].position;

            Instantiate(spawnEffect, pos, Quaternion.identity);

            yield return new WaitForSeconds(1.5f);

            newEye = Instantiate(bug, pos, Quaternion.identity);

            InsectFlying insScript = newEye.GetComponent<InsectFlying>();

            insScript.OnAggro();
			insScript.fightPositions = lastRoomFP;
			
			wavesDatabase[3].currentEnemies.Add(insScript);
			wavesDatabase[3].subWaves[0]--;

			yield return new WaitForSeconds(2);
        }
    }

	public void EndWave1()
	{
		MusicManager.instance.ActivateMood(MusicMood.Calm, 8);

		allGos[8].SetActive(false);
		allGos[9].SetActive(false);
	}
	
	/// <summary>
	/// Hides the allGos[6] and [7] shown by trigger 2, opens and hides the allGos[3] blocker, and
	/// stops the platform; NoStartCutscene checks allGos[3] for this state.
	/// </summary>
	public void EndWave2()
	{
		MusicManager.instance.ActivateMood(MusicMood.Calm, 8);

		allGos[6].SetActive(false);
		allGos[7].SetActive(false);
		
		allGos[3].GetComponent<OcclusionPortal>().open = true;
		allGos[3].SetActive(false);

		platform.Deactivate();

		SaveCheckpoint(3);
		InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);
	}
	
	/// <summary>
	/// Opens and hides allGos[2], then saves checkpoint 5 without the on-screen message the other
	/// checkpoints show.
	/// </summary>
	public void EndWave3()
	{
		MusicManager.instance.ActivateMood(MusicMood.Calm, 8);

		allGos[5].SetActive(false);
		
		allGos[2].GetComponent<OcclusionPortal>().open = true;
		allGos[2].SetActive(false);

		SaveCheckpoint(5);
	}
	
	/// <summary>
	/// Hides the allGos[0] and [4] shown by trigger 4 and returns to calm music.
	/// </summary>
	public void EndWave4()
	{
		MusicManager.instance.ActivateMood(MusicMood.Calm, 8);

		allGos[0].SetActive(false);
		allGos[4].SetActive(false);
	}
	
	public override void EndLevelTrigger ()
	{
		base.EndLevelTrigger();
		
		SteamManager.Instance.GetAchievement(131);
		
		// The checks add up: difficulty 3 grants achievements 131, 132 and 133, and difficulty 2
		// grants only 131 and 132.
		if(currentDifficulty >= 2)
		{
			SteamManager.Instance.GetAchievement(132);
		}
		
		if(currentDifficulty >= 3)
		{
			SteamManager.Instance.GetAchievement(133);
		}
	}
}
