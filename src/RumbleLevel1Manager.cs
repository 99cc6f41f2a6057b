/*
 * Runs a level where the player tracks down where enemies come from, survives waves, brings down a
 * rock gate and closes four energy points before heading to the sewers. Numbered triggers start
 * waves with a sound, change the music, toggle allGos entries, save checkpoints, show secret
 * messages or end the level. EndWave1, EndWave2 and EndPoint1–4 are called from outside. EndWave2
 * turns off allGos[4], and NoStartCutscene later reads it to decide whether to drop the gate rocks
 * again and which mission to show. Each EndPoint checks allGos 6 to 9, and once all four are off
 * it hides allGos[10] and sets the sewers mission.
 */
using UnityEngine;

public class RumbleLevel1Manager : LevelManagerBase 
{
	/// <summary>
	/// pointsParticles and branchesParticles need at least four entries each, because EndPoint1–4
	/// read them at indices 0–3.
	/// </summary>
	public GameObject[] gateRocks, point1Rocks, point2Rocks, point3Rocks, point4Rocks, pointsParticles, branchesParticles;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();

		// Only turns on map entry 8; the mission text comes from StartCutscene or NoStartCutscene.
		InterfaceController.instance.levelsMaps[8].SetActive(true);
	}

	public override void NoStartCutscene()
	{
		base.NoStartCutscene();
		
		// If allGos[4] is off, EndWave2 has already run, so the gate rocks are dropped again and
		// the mission becomes closing the energy sources. Otherwise the first mission is shown.
		if(!allGos[4].activeSelf)
		{
			for(int i=0; i<gateRocks.Length; i++) { gateRocks[i].GetComponent<Collider>().isTrigger = false; gateRocks[i].GetComponent<Rigidbody>().useGravity = true; gateRocks[i].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false; }
			
			InterfaceController.instance.missionsGos[0].SetActive(true);
			InterfaceController.instance.missions[0].text = Localization.language == "English"? "Close all energy sources" : "Закройте все источники энегии.";
		}
		else
		{
			InterfaceController.instance.missionsGos[0].SetActive(true);
			InterfaceController.instance.missions[0].text = Localization.language == "English"? "Find out where enemies are coming from." : "Узнайте откуда наступают враги.";
		}
		
		// These checks run after the mission text above, so the sewers mission overwrites it once
		// all four points are closed. EndPoint saves nothing, so this only rebuilds the scene. For
		// example, if only points 1 and 3 were closed, EndPoint1 and EndPoint3 run and the mission
		// stays unchanged. If all four were closed, each call repeats the same sewers setup, which
		// gives the same result.
		if(!allGos[6].activeSelf)
		{
			EndPoint1();
		}
		
		if(!allGos[7].activeSelf)
		{
			EndPoint2();
		}
		
		if(!allGos[8].activeSelf)
		{
			EndPoint3();
		}
		
		if(!allGos[9].activeSelf)
		{
			EndPoint4();
		}
	}

	public override void StartCutscene()
	{
		// Plays a four-second voice line and shows the same first mission that NoStartCutscene
		// shows while allGos[4] is still active.
		if(Localization.language == "English")
		{
			InterfaceController.instance.AddVoiceMessage("What's up with all this noise outside? ", 4f, false);
		}
		else
		{
			InterfaceController.instance.AddVoiceMessage("Что это за шум снаружи? ", 4f, false);
		}

		InterfaceController.instance.missionsGos[0].SetActive(true);
		InterfaceController.instance.missions[0].text = Localization.language == "English"? "Find out where enemies are coming from." : "Узнайте откуда наступают враги.";
	}

	public override void LevelTriggerEntered(LevelTrigger trigger)
	{
		// Turning off the trigger's own GameObject first means each trigger fires only once. A
		// number outside 0–15 just disables the trigger.
		trigger.gameObject.SetActive(false);

		switch(trigger.number)
		{
			case 0:

				StartCoroutine(Wave(0));

				MusicManager.instance.ActivateMood(MusicMood.Battle, 11);

				break;

			case 1:

				StartCoroutine(Wave(1));

				// Swaps allGos[3] for allGos[2]; EndWave2 later turns allGos[2] off again.
				allGos[2].SetActive(true);
				allGos[3].SetActive(false);

				// levelSounds[0] plays with waves 1 to 5. Wave 0 plays no sound and only starts
				// the battle music.
				levelSoundsSource.PlayOneShot(levelSounds[0]);

				MusicManager.instance.ActivateMood(MusicMood.Battle, 11);

				break;

			case 2:

				StartCoroutine(Wave(2));

				levelSoundsSource.PlayOneShot(levelSounds[0]);

				break;

			case 3:

				StartCoroutine(Wave(3));

				levelSoundsSource.PlayOneShot(levelSounds[0]);

				break;

			case 4:

				StartCoroutine(Wave(4));

				levelSoundsSource.PlayOneShot(levelSounds[0]);

				break;	

			case 5:

				StartCoroutine(Wave(5));

				levelSoundsSource.PlayOneShot(levelSounds[0]);

				break;	

			case 6:

				MusicManager.instance.ActivateMood(MusicMood.Tension, 11);

				break;

			case 7:

				allGos[37].SetActive(true);

				break;

			case 8:

				allGos[39].SetActive(true);

				break;

			case 9:

				SaveCheckpoint(1);

				InterfaceController.instance.BigMessages.Add((Localization.language == "English"? "Checkpoint saved!" : "Контрольная точка!"), Color.white, 2);

				break;		

			case 10:

				SaveCheckpoint(3);
				
				InterfaceController.instance.BigMessages.Add((Localization.language == "English"? "Checkpoint saved!" : "Контрольная точка!"), Color.white, 2);
				
				break;

			case 11:

				// This calls the override below, so reaching trigger 11 also grants the
				// achievements.
				EndLevelTrigger();
				
				break;						

			case 12:
			
				InterfaceController.instance.BigMessages.Add((Localization.language == "English"? "Secret found!" : "Секрет найден!"), Color.green, 2);

				break;				

			case 13:
				
				InterfaceController.instance.BigMessages.Add((Localization.language == "English"? "Secret found!" : "Секрет найден!"), Color.green, 2);

				break;

			case 14:
				
				InterfaceController.instance.BigMessages.Add((Localization.language == "English"? "Secret found!" : "Секрет найден!"), Color.green, 2);

				break;				

			case 15:
				
				InterfaceController.instance.BigMessages.Add((Localization.language == "English"? "Secret found!" : "Секрет найден!"), Color.green, 2);

				break;
		}
	}

	public void EndWave1()
	{
		MusicManager.instance.ActivateMood(MusicMood.Tension, 11);

		// Checkpoint numbers come from several places: triggers 9 and 10 save 1 and 3, EndWave1
		// saves 2 and EndWave2 saves 4.
		SaveCheckpoint(2);
		InterfaceController.instance.BigMessages.Add((Localization.language == "English"? "Checkpoint saved!" : "Контрольная точка!"), Color.white, 2);
	}

	public void EndWave2()
	{
		// Turning off allGos[4] is what NoStartCutscene checks on reload before dropping the gate
		// rocks again. This line and the rock loop below must stay in step.
		allGos[4].SetActive(false);
		allGos[5].SetActive(false);

		for(int i=0; i<gateRocks.Length; i++) { gateRocks[i].GetComponent<Collider>().isTrigger = false; gateRocks[i].GetComponent<Rigidbody>().useGravity = true; gateRocks[i].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false; }
		
		allGos[2].SetActive(false);

		MusicManager.instance.ActivateMood(MusicMood.Calm, 11);
	
		SaveCheckpoint(4);
		InterfaceController.instance.BigMessages.Add((Localization.language == "English"? "Checkpoint saved!" : "Контрольная точка!"), Color.white, 2);
	}
	
	public void EndPoint1()
	{
		pointsParticles[0].SetActive(false);
		branchesParticles[0].SetActive(false);
		// Uses GetComponent on the rock itself, unlike Rumble4Manager's GetComponentInChildren, so
		// the Collider and Rigidbody must be on each rock object, not a child.
		for(int i=0; i<point1Rocks.Length; i++) { point1Rocks[i].GetComponent<Collider>().isTrigger = false; point1Rocks[i].GetComponent<Rigidbody>().useGravity = true; point1Rocks[i].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false; }
		
		branchesParticles[0].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
		
		// The check reads activeSelf at call time, so this point's own allGos entry must be off
		// before the call. Only a call that finds allGos 6 to 9 all off hides allGos[10] and sets
		// the sewers mission, whatever order the points closed in.
		if(!allGos[6].activeSelf && !allGos[7].activeSelf && !allGos[8].activeSelf && !allGos[9].activeSelf)
		{	
			allGos[10].SetActive(false);
			InterfaceController.instance.missionsGos[0].SetActive(true);
			InterfaceController.instance.missions[0].text = Localization.language == "English"? "Go to the sewers." : "Следуйте в канализацию.";
		}
	}

	public void EndPoint2()
	{
		pointsParticles[1].SetActive(false);
		branchesParticles[1].SetActive(false);
		for(int i=0; i<point2Rocks.Length; i++) { point2Rocks[i].GetComponent<Collider>().isTrigger = false; point2Rocks[i].GetComponent<Rigidbody>().useGravity = true; point2Rocks[i].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false; }
		
		branchesParticles[1].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
		
		if(!allGos[6].activeSelf && !allGos[7].activeSelf && !allGos[8].activeSelf && !allGos[9].activeSelf)
		{	
			allGos[10].SetActive(false);
			InterfaceController.instance.missionsGos[0].SetActive(true);
			InterfaceController.instance.missions[0].text = Localization.language == "English"? "Go to the sewers." : "Следуйте в канализацию.";
		}
	}

	public void EndPoint3()
	{
		pointsParticles[2].SetActive(false);
		branchesParticles[2].SetActive(false);
		for(int i=0; i<point3Rocks.Length; i++) { point3Rocks[i].GetComponent<Collider>().isTrigger = false; point3Rocks[i].GetComponent<Rigidbody>().useGravity = true; point3Rocks[i].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false; }
		
		branchesParticles[2].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
		
		if(!allGos[6].activeSelf && !allGos[7].activeSelf && !allGos[8].activeSelf && !allGos[9].activeSelf)
		{	
			allGos[10].SetActive(false);
			InterfaceController.instance.missionsGos[0].SetActive(true);
			InterfaceController.instance.missions[0].text = Localization.language == "English"? "Go to the sewers." : "Следуйте в канализацию.";
		}
	}

	public void EndPoint4()
	{
		// Same steps as EndPoint1 for the fourth point, using index 3 of both particle arrays.
		pointsParticles[3].SetActive(false);
		branchesParticles[3].SetActive(false);
		for(int i=0; i<point4Rocks.Length; i++) { point4Rocks[i].GetComponent<Collider>().isTrigger = false; point4Rocks[i].GetComponent<Rigidbody>().useGravity = true; point4Rocks[i].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false; }
		
		branchesParticles[3].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
		
		if(!allGos[6].activeSelf && !allGos[7].activeSelf && !allGos[8].activeSelf && !allGos[9].activeSelf)
		{	
			allGos[10].SetActive(false);
			InterfaceController.instance.missionsGos[0].SetActive(true);
			InterfaceController.instance.missions[0].text = Localization.language == "English"? "Go to the sewers." : "Следуйте в канализацию.";
		}
	}

	public override void EndLevelTrigger()
	{
		base.EndLevelTrigger();

		SteamManager.Instance.GetAchievement(0);
		
		// The difficulty checks add up: difficulty 3 grants achievements 0, 1 and 2, difficulty 2
		// grants 0 and 1, and anything lower grants only 0.
		if(currentDifficulty >= 2)
		{
			SteamManager.Instance.GetAchievement(1);
		}
		
		if(currentDifficulty >= 3)
		{
			SteamManager.Instance.GetAchievement(2);
		}
	}
}
