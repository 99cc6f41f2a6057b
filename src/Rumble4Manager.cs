/*
 * Runs a level with three energy points and a demon boss. Numbered triggers start enemy waves,
 * save checkpoints, show secret messages or begin the boss sequence. EndPoint1–3 are called from
 * outside, and each one closes a point by turning off its particles and releasing its rocks. Any
 * EndPoint call that finds allGos 2, 3 and 4 all inactive activates allGos[5]. On a reload without
 * the start cutscene, NoStartCutscene closes every point whose allGos entry is already off, and
 * restarts the boss if allGos 2 to 5 are all off. BossDied fades out and loads another scene, and
 * EndLevelTrigger grants achievements by difficulty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Rumble4Manager : LevelManagerBase 
{
	public GameObject fireBoarded, portalStart, bossSpawnEffect;
	public DemonBoss bossScript;
	/// <summary>
	/// The three rock arrays match entries 0, 1 and 2 of pointsParticles and branchesParticles.
	/// Each rock needs a Collider and a Rigidbody on itself or on a child, and a parent with
	/// AutoMoveAndRotate; otherwise closing that point throws partway through.
	/// </summary>
	public GameObject[] point1Rocks, point2Rocks, point3Rocks, pointsParticles, branchesParticles;

	public override void Start()
	{
		base.Start();
		
		// Turns on map entry 11 and shows the first mission line. The English text is used only
		// when Localization.language is exactly "English"; any other value gets the other text.
		InterfaceController.instance.levelsMaps[11].SetActive(true);
		
		InterfaceController.instance.missionsGos[0].SetActive(true);
		InterfaceController.instance.missions[0].text = Localization.language == "English"? "Close all energy sources and the portal" : "Закройте все источники энегии и портал.";
	}

	public override void NoStartCutscene()
	{
		// Each block repeats the matching EndPoint for a point whose allGos entry was already off
		// at load. It skips the allGos[5] check and the checkpoint save, so a reload writes no new
		// save.
		if(!allGos[2].activeSelf)
		{
			pointsParticles[0].SetActive(false);
			branchesParticles[0].SetActive(false);
			// Closing a point stops each rock from being a trigger, turns on its gravity and
			// switches off its parent's AutoMoveAndRotate, so the parent no longer moves it.
			for(int i=0; i<point1Rocks.Length; i++) { point1Rocks[i].GetComponentInChildren<Collider>().isTrigger = false; point1Rocks[i].GetComponentInChildren<Rigidbody>().useGravity = true; point1Rocks[i].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false; }
			
			branchesParticles[0].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
		}
		
		if(!allGos[3].activeSelf)
		{
			pointsParticles[1].SetActive(false);
			branchesParticles[1].SetActive(false);
			for(int i=0; i<point2Rocks.Length; i++) { point2Rocks[i].GetComponentInChildren<Collider>().isTrigger = false; point2Rocks[i].GetComponentInChildren<Rigidbody>().useGravity = true; point2Rocks[i].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false; }
			
			branchesParticles[1].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
		}
		
		if(!allGos[4].activeSelf)
		{
			pointsParticles[2].SetActive(false);
			branchesParticles[2].SetActive(false);
			for(int i=0; i<point3Rocks.Length; i++) { point3Rocks[i].GetComponentInChildren<Collider>().isTrigger = false; point3Rocks[i].GetComponentInChildren<Rigidbody>().useGravity = true; point3Rocks[i].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false; }
			
			branchesParticles[2].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
		}
		
		// The boss restarts here only when all three points and allGos[5] are inactive. Otherwise
		// the boss sequence starts only through trigger 4.
		if(!allGos[2].activeSelf && !allGos[3].activeSelf && !allGos[4].activeSelf && !allGos[5].activeSelf)
		{
			StartCoroutine(BossActivation());
		}
	}

	public override void LevelTriggerEntered(LevelTrigger trigger)
	{
		// Turning off the trigger's own GameObject first means each trigger fires only once. A
		// number outside 0–8 just disables the trigger.
		trigger.gameObject.SetActive(false);

		switch(trigger.number)
		{
			case 0:

				StartCoroutine(Wave(0));

				MusicManager.instance.ActivateMood(MusicMood.Battle, 14);

				break;	

			case 1:

				StartCoroutine(Wave(1));

				break;

			case 2:
				
				StartCoroutine(Wave(2));
				
				break;

			case 3:
				
				StartCoroutine(Wave(3));
				
				break;

			case 4:
			
				// The checkpoint is saved at once, while BossActivation keeps running for about
				// five more seconds.
				StartCoroutine(BossActivation());
			
				SaveCheckpoint(5);

				InterfaceController.instance.BigMessages.Add((Localization.language == "English"? "Checkpoint saved!" : "Контрольная точка!"), Color.white, 2);

				break;

			case 5:

				SaveCheckpoint(1);

				MusicManager.instance.ActivateMood(MusicMood.Tension, 14);
				
				InterfaceController.instance.BigMessages.Add((Localization.language == "English"? "Checkpoint saved!" : "Контрольная точка!"), Color.white, 2);
				
				break;

			case 6:
			
				InterfaceController.instance.BigMessages.Add((Localization.language == "English"? "Secret found!" : "Секрет найден!"), Color.green, 2);

				break;				

			case 7:
			
				InterfaceController.instance.BigMessages.Add((Localization.language == "English"? "Secret found!" : "Секрет найден!"), Color.green, 2);
			
				break;

			case 8:
			
				InterfaceController.instance.BigMessages.Add((Localization.language == "English"? "Secret found!" : "Секрет найден!"), Color.green, 2);
			
				break;
		}
	}

	/// <summary>
	/// Timeline from the call: fireBoarded appears at 0 s. At 2 s the boss health bar and spawn
	/// effect appear. At 3.5 s the battle music starts and the boss is activated. At 5 s
	/// portalStart is hidden.
	/// </summary>
	IEnumerator BossActivation() 
	{
		fireBoarded.SetActive(true);
		yield return new WaitForSeconds(2f);

		InterfaceController.instance.bossHealth.gameObject.SetActive(true);

		bossSpawnEffect.SetActive(true);
		yield return new WaitForSeconds(1.5f);

		MusicManager.instance.ActivateMood(MusicMood.Battle, 14);

		bossScript.gameObject.SetActive(true);
		// BossAct runs as a coroutine hosted by this manager, not by the boss, so it stops if this
		// manager's object is disabled or destroyed.
		StartCoroutine(bossScript.BossAct());

		yield return new WaitForSeconds(1.5f);

		portalStart.SetActive(false);
	}

	public void EndWave1()
	{
		MusicManager.instance.ActivateMood(MusicMood.Tension, 14);
	}

	public void EndPoint1()
	{
		pointsParticles[0].SetActive(false);
		branchesParticles[0].SetActive(false);
		for(int i=0; i<point1Rocks.Length; i++) { point1Rocks[i].GetComponentInChildren<Collider>().isTrigger = false; point1Rocks[i].GetComponentInChildren<Rigidbody>().useGravity = true; point1Rocks[i].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false; }
		
		branchesParticles[0].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
		
		// The check reads activeSelf at call time, so allGos 2, 3 and 4 must already be off when
		// the last point closes. allGos[5] then appears whatever order the points were closed in.
		if(!allGos[2].activeSelf && !allGos[3].activeSelf && !allGos[4].activeSelf)
		{	
			allGos[5].SetActive(true);
		}

		// Each point saves its own checkpoint: point 1 saves 2, point 2 saves 3 and point 3 saves
		// 4. The stored number shows which point closed last, not how many are closed.
		SaveCheckpoint(2);
		InterfaceController.instance.BigMessages.Add((Localization.language == "English"? "Checkpoint saved!" : "Контрольная точка!"), Color.white, 2);
	}

	public void EndPoint2()
	{
		pointsParticles[1].SetActive(false);
		branchesParticles[1].SetActive(false);
		for(int i=0; i<point2Rocks.Length; i++) { point2Rocks[i].GetComponentInChildren<Collider>().isTrigger = false; point2Rocks[i].GetComponentInChildren<Rigidbody>().useGravity = true; point2Rocks[i].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false; }
		
		branchesParticles[1].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
		
		if(!allGos[2].activeSelf && !allGos[3].activeSelf && !allGos[4].activeSelf)
		{	
			allGos[5].SetActive(true);
		}

		SaveCheckpoint(3);
		InterfaceController.instance.BigMessages.Add((Localization.language == "English"? "Checkpoint saved!" : "Контрольная точка!"), Color.white, 2);
	}

	public void EndPoint3()
	{
		pointsParticles[2].SetActive(false);
		branchesParticles[2].SetActive(false);
		for(int i=0; i<point3Rocks.Length; i++) { point3Rocks[i].GetComponentInChildren<Collider>().isTrigger = false; point3Rocks[i].GetComponentInChildren<Rigidbody>().useGravity = true; point3Rocks[i].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false; }
		
		branchesParticles[2].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
		
		if(!allGos[2].activeSelf && !allGos[3].activeSelf && !allGos[4].activeSelf)
		{	
			allGos[5].SetActive(true);
		}

		SaveCheckpoint(4);
		InterfaceController.instance.BigMessages.Add((Localization.language == "English"? "Checkpoint saved!" : "Контрольная точка!"), Color.white, 2);
	}

	public void BossDied()
	{
		// The health bar is hidden at once. ending then waits 4 s, fades the black screen,
		// disables player input, marks the level ended, and two seconds later loads build index 5.
		InterfaceController.instance.bossHealth.gameObject.SetActive(false);
		StartCoroutine(ending());
	}

	IEnumerator ending() 
	{
		yield return new WaitForSeconds(4f);

		InterfaceController.instance.blackScreen.PlayReverse();
		PlayerScript.instance.gameObject.GetComponent<vp_FPInput>().enabled = false;
		InterfaceController.instance.levelEnded = true;

		yield return new WaitForSeconds(2f);
		
		Application.LoadLevel(5);
	}

	public override void EndLevelTrigger()
	{
		base.EndLevelTrigger();

		SteamManager.Instance.GetAchievement(9);

		// The difficulty checks add up: difficulty 3 grants achievements 9, 10 and 11, difficulty
		// 2 grants 9 and 10, and lower values grant only 9.
		if(currentDifficulty >= 2)
		{
			SteamManager.Instance.GetAchievement(10);
		}
		
		if(currentDifficulty >= 3)
		{
			SteamManager.Instance.GetAchievement(11);
		}
	}
}
