/*
 * Runs the fourth level's scripted events. LevelTriggerEntered dispatches on trigger numbers to
 * open the camp gate, start the only wave, save checkpoints, change music and grant secret
 * achievements. StartCutscene plays an intro in which player control is suspended for five seconds
 * around a teleport effect, followed by dialogue. NoStartCutscene skips that intro, drops the
 * player animator and restores the gate from allGos. EnemyDied counts down two camp enemy lists,
 * and OpenEndDoor unlocks the bunker door.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class Level4Manager : LevelManagerBase 
{
	/// <summary>
	/// Opened by moving it to local x 7.2, either from trigger 0 or from NoStartCutscene.
	/// </summary>
	public Transform gateLocked;
	public Door endBunkerDoor;
	/// <summary>
	/// Living enemy GameObjects of each camp. Entries are removed as they die, so an emptied list
	/// marks the camp as cleared.
	/// </summary>
	public List<GameObject> firstCampEnemies;
	public List<GameObject> secondCampEnemies;
	public vp_FPController playerController;
	public vp_FPCamera playerCameraScript;
	public vp_FPInput playerInput;
	public Animator playerAnimator;
	public GameObject teleportEfect;

    public override void Awake()
    {
        base.Awake();
    }

	public override void Start()
	{
        base.Start();

		InterfaceController.instance.missionsGos[0].SetActive(true);
		InterfaceController.instance.missions[0].text = Localization.language == "English" ? "Find the way to the bunker." : "Найдите путь к бункеру.";

		InterfaceController.instance.missionsGos[1].SetActive(true);
		InterfaceController.instance.missions[1].text = Localization.language == "English" ? "Open the gate to the camp." : "Открыть ворота в лагерь." ;

		InterfaceController.instance.levelsMaps[3].SetActive(true);
	}

	public override void Update()
	{
		base.Update();
	}

	public override void LevelTriggerEntered(LevelTrigger trigger)
	{
		// Deactivated first so each trigger fires once. Numbers without a case do nothing.
		trigger.gameObject.SetActive(false);

		switch (trigger.number)
		{
			case 0:
				// Opening the gate moves it, checks off mission slot 1 and saves checkpoint 4.
				gateLocked.localPosition = new Vector3(7.2f, 0, 0);
				InterfaceController.instance.missionChecks[1].enabled = true;
				levelSoundsSource.PlayOneShot(levelSounds[0]);
				SaveCheckpoint(4);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
				break;
			case 1:
				StartCoroutine(Wave(0));
				MusicManager.instance.ActivateMood(MusicMood.Battle, 4);
				break;
			case 2:
				SteamManager.Instance.GetAchievement(28);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
				break;
			case 3:
				SaveCheckpoint(1);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
				break;
			case 4:
				SaveCheckpoint(2);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
				break;
			case 5:
				SaveCheckpoint(3);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
				break;
			case 6:
				EndLevelTrigger();
				break;
			case 7:
				MusicManager.instance.ActivateMood(MusicMood.Tension, 4);
				break;
			case 8:
				SteamManager.Instance.GetAchievement(29);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
				break;
			case 9:
				SteamManager.Instance.GetAchievement(30);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
				break;
			case 10:
				SteamManager.Instance.GetAchievement(31);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
				break;
			case 11:
				SteamManager.Instance.GetAchievement(32);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
				break;
		}
	}

	/// <summary>
	/// Unlocks the bunker door, returns to calm music and grants an achievement.
	/// </summary>
	public void OpenEndDoor()
	{
		endBunkerDoor.isLocked = false;
		MusicManager.instance.ActivateMood(MusicMood.Calm, 4);
		SteamManager.Instance.GetAchievement(55);
	}

	/// <summary>
	/// Runs the base handling first, then restores the gate as open when allGos[40] is inactive.
	/// The player animator is disabled and destroyed because only the intro uses it.
	/// </summary>
	public override void NoStartCutscene()
	{
		base.NoStartCutscene();
		if (!allGos[40].activeSelf)
		{
			gateLocked.localPosition = new Vector3(7.2f, 0, 0);
			InterfaceController.instance.missionChecks[1].enabled = true;
		}

		playerAnimator.enabled = false;
		Destroy(playerAnimator);
		MusicManager.instance.ActivateMood(MusicMood.Calm, 4);
	}

	/// <summary>
	/// Player controller, camera, input and this component are disabled for five seconds while the
	/// animator plays. Disabling this component stops its Update but not this coroutine, which
	/// keeps running.
	/// </summary>
	IEnumerator StartCutsceneRoutine()
	{
		playerController.enabled = false;
		playerCameraScript.enabled = false;
		playerInput.enabled = false;
		this.enabled = false;
		playerAnimator.enabled = true;
		// Spawns the teleport effect at a fixed world position, rotated -90 degrees about X.
		Instantiate(teleportEfect, new Vector3(539.16f, 13.12f, 149), Quaternion.Euler(-90, 0, 0));
		InterfaceController.instance.panels[0].gameObject.SetActive(false);
		yield return new WaitForSeconds(5);
		this.enabled = true;
		playerController.enabled = true;
		playerCameraScript.enabled = true;
		playerInput.enabled = true;
		playerAnimator.enabled = false;
		// The animator is destroyed, not just disabled, so the intro animation cannot drive the
		// player again.
		Destroy(playerAnimator);
		InterfaceController.instance.panels[0].gameObject.SetActive(true);
		MusicManager.instance.ActivateMood(MusicMood.Calm, 4);
		yield return new WaitForSeconds(0.5f);
		// Half a second after control returns, a switch to weapon 2 is attempted through TryStart.
		PlayerScript.instance.m_Player.SetWeapon.TryStart(2);
		yield return new WaitForSeconds(1.5f);

		// Three voice lines follow with story entries 0 to 2, and each wait is slightly longer
		// than its line's display time.
		if (Localization.language == "English")
		{
			InterfaceController.instance.AddVoiceMessage("This is your planet, but in its past. You were born long after everyone here has died. ", 9, true);
			AddStoryDialogue(0);
			yield return new WaitForSeconds(10.5f);
			InterfaceController.instance.AddVoiceMessage("So it's okay for me to shoot everyone here? ", 2, false);
			AddStoryDialogue(1);
			yield return new WaitForSeconds(2.5f);
			InterfaceController.instance.AddVoiceMessage("A certain group from your kind managed to discover the power of The Putrid and use it with horrible consequences. They have a hidden underground base here somewhere.  ", 19, true);
			AddStoryDialogue(2);
			yield return new WaitForSeconds(20);
		}
		else
		{
			InterfaceController.instance.AddVoiceMessage("Это Земля, но в прошлом. ты родился намного позже того, когда жили все живущие сейчас. ", 9, true);
			AddStoryDialogue(0);
			yield return new WaitForSeconds(10.5f);
			InterfaceController.instance.AddVoiceMessage("То есть ничего что я тут всех перестреляю? ", 2, false);
			AddStoryDialogue(1);
			yield return new WaitForSeconds(2.5f);
			InterfaceController.instance.AddVoiceMessage("Определенная группа вашего народа сумела обнаружить силу Гнилых и использовать её с ужасающими последствиями. У них есть скрытая подземная база где-то тут. Найди её. ", 19, true);
			AddStoryDialogue(2);
			yield return new WaitForSeconds(20);
		}
	}

	public override void StartCutscene()
	{
		// The base handling runs before the intro coroutine starts.
		base.StartCutscene();
		StartCoroutine(StartCutsceneRoutine());
	}

	/// <summary>
	/// Each death is removed from whichever camp list holds its GameObject. The empty check runs
	/// only after a removal, so a list that was empty from the start never triggers. When the first
	/// camp empties, calm music plays and PleaseStop adds a remark two seconds later; when the
	/// second camp empties, only calm music is restored.
	/// </summary>
	public override void EnemyDied (BaseEnemy en)
	{
		base.EnemyDied(en);
		if (firstCampEnemies.Contains(en.gameObject))
		{
			firstCampEnemies.Remove(en.gameObject);
			if (firstCampEnemies.Count == 0)
			{
				MusicManager.instance.ActivateMood(MusicMood.Calm, 4);
				StartCoroutine(PleaseStop());
			}
		}

		if (secondCampEnemies.Contains(en.gameObject))
		{
			secondCampEnemies.Remove(en.gameObject);
			if (secondCampEnemies.Count == 0)
			{
				MusicManager.instance.ActivateMood(MusicMood.Calm, 4);
			}
		}
	}

	IEnumerator PleaseStop()
	{
		yield return new WaitForSeconds(2);
		if (Localization.language == "English")
		{
			InterfaceController.instance.AddVoiceMessage("Nazis... I hate these guys.", 3, false);
			AddStoryDialogue(3);
			yield return new WaitForSeconds(3);
		}
		else
		{
			InterfaceController.instance.AddVoiceMessage("Нацисты... ненавижу этих парней", 3, false);
			AddStoryDialogue(3);
			yield return new WaitForSeconds(3);
		}
	}
		
	/// <summary>
	/// Uses the same achievement tiers as Level3Manager: one always, one more from difficulty 2 and
	/// another from difficulty 3.
	/// </summary>
	public override void EndLevelTrigger()
	{
		base.EndLevelTrigger();
		SteamManager.Instance.GetAchievement(9);
		if (currentDifficulty >= 2)
			SteamManager.Instance.GetAchievement(10);
		if (currentDifficulty >= 3)
			SteamManager.Instance.GetAchievement(11);
	}
}
