/*
 * Runs the third level's scripted flow. LevelTriggerEntered routes each entered LevelTrigger by
 * its number to lock or unlock doors, start enemy waves, save checkpoints, switch music moods,
 * grant achievements and update the three mission lines set up in Start. Tablet parts are tracked
 * in sacrificesCollected; the altar trigger shows the collected pieces and opens the final door
 * once all four are held. Another trigger then closes that door and starts the boss intro, and
 * BossDied reopens it before activating the end-level trigger. NoStartCutscene rebuilds this state
 * from which allGos objects are still active.
 */
using UnityEngine;
using System.Collections;

public class Level3Manager : LevelManagerBase 
{
	/// <summary>
	/// One flag per tablet part, indexed to match tabletsAssebled. Triggers 4, 5 and 6 set parts 0,
	/// 1 and 2, and trigger 3 sets part 3. Only the altar trigger reads these flags, and
	/// NoStartCutscene rewrites them from allGos.
	/// </summary>
	bool[] sacrificesCollected = new bool[4];
	/// <summary>
	/// Indices 0 to 4 are used. Doors 0 and 1 lock for the first wave, 2 for the third and 3 and 4
	/// for the fourth, and the matching EndWave methods unlock them.
	/// </summary>
	public Door[] levelDoors;
	/// <summary>
	/// Unlocked all together by trigger 7 or by NoStartCutscene, in both cases along with hiding
	/// greenDoorGran and greenDoorGran2.
	/// </summary>
	public Door[] greenDoors;
	public GameObject greenDoorGran;
	public GameObject greenDoorGran2;
	public ElementalBoss bossScript;
	/// <summary>
	/// The four altar pieces. Their active count drives the n/4 mission text, and NoStartCutscene
	/// reads their active state back.
	/// </summary>
	public GameObject[] tabletsAssebled;
	/// <summary>
	/// Set active again every time a tablet part is picked up.
	/// </summary>
	public GameObject openFinalDoorTrigger;
	/// <summary>
	/// Driven through its isOpen bool. The AudioSource on its GameObject plays on each open and
	/// close.
	/// </summary>
	public Animator finalDoor;
	/// <summary>
	/// Set together with the finalDoor animator, so rendering through the doorway follows whether
	/// the door is open.
	/// </summary>
	public OcclusionPortal finalDoorOcclusion;

    public override void Awake()
    {
        base.Awake();
    }

	/// <summary>
	/// Mission slots 0 to 2 are shown with their starting text, and the slot 1 counter begins at
	/// 0/4. The altar trigger and NoStartCutscene later rewrite slot 1 with the live count. Map
	/// index 2 is the one shown for this level.
	/// </summary>
	public override void Start()
	{
        base.Start();

		InterfaceController.instance.missionsGos[0].SetActive(true);
		// Every player-facing text here uses English when Localization.language equals "English"
		// and Russian for any other value.
		InterfaceController.instance.missions[0].text = Localization.language == "English" ? "Open the door to the artifacts." : "Открыть дверь к артефактам";

		InterfaceController.instance.missionsGos[1].SetActive(true);
		InterfaceController.instance.missions[1].text = Localization.language == "English" ? "Plate parts assembled: 0/4" : "Частей плиты поставлено: 0/4";

		InterfaceController.instance.missionsGos[2].SetActive(true);
		InterfaceController.instance.missions[2].text = Localization.language == "English" ? "Green rune found" : "Зеленая руна найдена";

		MusicManager.instance.ActivateMood(MusicMood.Calm, 3);

		InterfaceController.instance.levelsMaps[2].SetActive(true);
	}

	public override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// The trigger object is deactivated before anything else, so each trigger fires once unless a
	/// later step sets it active again. Numbers without a case are ignored.
	/// </summary>
	public override void LevelTriggerEntered(LevelTrigger trigger)
	{
		trigger.gameObject.SetActive(false);

		switch (trigger.number)
		{
			// Wave 0 starts with doors 0 and 1 locked, and EndWave1 unlocks them.
			case 0:
				levelDoors[0].isLocked = true;
				levelDoors[1].isLocked = true;
				StartCoroutine(Wave(0));
				MusicManager.instance.ActivateMood(MusicMood.Battle, 3);
				break;
			case 1:
				MusicManager.instance.ActivateMood(MusicMood.Battle, 3);
				StartCoroutine(Wave(1));
				break;
			case 2:
				StartCoroutine(Wave(2));
				levelDoors[2].isLocked = true;
				MusicManager.instance.ActivateMood(MusicMood.Battle, 3);
				break;
			// Besides starting wave 3 and sealing doors 3 and 4 until EndWave4, entering this
			// trigger also counts as picking up tablet part 3.
			case 3:
				StartCoroutine(Wave(3));
				levelDoors[3].isLocked = true;
				levelDoors[4].isLocked = true;
				sacrificesCollected[3] = true;
				if(Localization.language == "English")
					InterfaceController.instance.AddVoiceMessage("Good, now place it on the altar in the main cave. ", 6, true);
				else
					InterfaceController.instance.AddVoiceMessage("Хорошо, теперь положи его на алтарь в центральной пещере. ", 6, true);
				AddStoryDialogue(6);
				openFinalDoorTrigger.SetActive(true);
				MusicManager.instance.ActivateMood(MusicMood.Battle, 3);
				levelSoundsSource.PlayOneShot(levelSounds[0]);
				break;
			// Cases 4, 5 and 6 mark tablet parts 0, 1 and 2 as collected. Cases 4 and 5 also save
			// checkpoints 6 and 7.
			case 4:
				sacrificesCollected[0] = true;
				openFinalDoorTrigger.SetActive(true);
				SaveCheckpoint(6);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
				levelSoundsSource.PlayOneShot(levelSounds[0]);
				if (Localization.language == "English")
					InterfaceController.instance.AddVoiceMessage("Good, now place it on the altar in the main cave. ", 6, true);
				else
					InterfaceController.instance.AddVoiceMessage("Хорошо, теперь положи его на алтарь в центральной пещере. ", 6, true);
				AddStoryDialogue(6);
				break;
			case 5:
				sacrificesCollected[1] = true;
				openFinalDoorTrigger.SetActive(true);
				SaveCheckpoint(7);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
				levelSoundsSource.PlayOneShot(levelSounds[0]);
				if (Localization.language == "English")
					InterfaceController.instance.AddVoiceMessage("Good, now place it on the altar in the main cave. ", 6, true);
				else
					InterfaceController.instance.AddVoiceMessage("Хорошо, теперь положи его на алтарь в центральной пещере. ", 6, true);
				AddStoryDialogue(6);
				break;
			case 6:
				sacrificesCollected[2] = true;
				openFinalDoorTrigger.SetActive(true);
				levelSoundsSource.PlayOneShot(levelSounds[0]);
				if (Localization.language == "English")
					InterfaceController.instance.AddVoiceMessage("Good, now place it on the altar in the main cave. ", 6, true);
				else
					InterfaceController.instance.AddVoiceMessage("Хорошо, теперь положи его на алтарь в центральной пещере. ", 6, true);
				AddStoryDialogue(6);
				break;
			// Opens the green route and checks off mission slot 2.
			case 7:
				for (int i = 0; i < greenDoors.Length; i++)
				greenDoors[i].isLocked = false;
				greenDoorGran.SetActive(false);
				greenDoorGran2.SetActive(false);
				InterfaceController.instance.missionChecks[2].enabled = true;
				levelSoundsSource.PlayOneShot(levelSounds[0]);
				break;
			// At the altar, each collected part whose piece is still hidden is shown, with one
			// placement sound per newly shown piece. Example: if parts 0 and 3 are collected and
			// piece 0 is already shown, only piece 3 appears and one sound plays.
			case 8:
				if (sacrificesCollected[0] && !tabletsAssebled[0].activeSelf)
				{
					tabletsAssebled[0].SetActive(true);
					levelSoundsSource.PlayOneShot(levelSounds[1]);
				}
				if (sacrificesCollected[1] && !tabletsAssebled[1].activeSelf)
				{
					tabletsAssebled[1].SetActive(true);
					levelSoundsSource.PlayOneShot(levelSounds[1]);
				}
				if (sacrificesCollected[2] && !tabletsAssebled[2].activeSelf)
				{
					tabletsAssebled[2].SetActive(true);
					levelSoundsSource.PlayOneShot(levelSounds[1]);
				}
				if (sacrificesCollected[3] && !tabletsAssebled[3].activeSelf)
				{
					tabletsAssebled[3].SetActive(true);
					levelSoundsSource.PlayOneShot(levelSounds[1]);
				}
				// The door opens only when all four flags are set, however many pieces this visit
				// showed.
				if (sacrificesCollected[0] && sacrificesCollected[1] && sacrificesCollected[2] && sacrificesCollected[3])
				{
					finalDoor.SetBool("isOpen", true);
					finalDoorOcclusion.open = true;
					InterfaceController.instance.missionChecks[0].enabled = true;
					finalDoor.gameObject.GetComponent<AudioSource>().Play();
				}
				// The count comes from the active pieces, not the flags, so it includes pieces
				// shown on earlier visits. With pieces 0 and 3 active the text reads 2/4, and the
				// mission check stays off until the count is 4.
				int assebled = 0;
				for (int i = 0; i < tabletsAssebled.Length; i++)
				{
					if (tabletsAssebled[i].activeSelf)
						assebled++;
				}
				InterfaceController.instance.missionsGos[1].SetActive(true);
				InterfaceController.instance.missions[1].text = Localization.language == "English" ? "Plate parts assembled: " + assebled + "/4" : "Частей плиты поставлено: " + assebled + "/4";
				InterfaceController.instance.missionChecks[1].enabled = assebled == 4;
				break;
			// Closes the final door behind the player, saves checkpoint 8 and starts the boss
			// intro. The boss itself is only awakened near the end of StartBossFight.
			case 9:
				finalDoor.SetBool("isOpen", false);
				finalDoorOcclusion.open = false;
				SaveCheckpoint(8);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
				finalDoor.gameObject.GetComponent<AudioSource>().Play();
				StartCoroutine(StartBossFight());
				break;
			case 10:
				SaveCheckpoint(1);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
				StartCoroutine(Dialog1());
				break;
			case 11:
				// Cases 11, 13, 14 and 15 each grant a different achievement and show the same
				// green message.
				SteamManager.Instance.GetAchievement(24);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
				break;
			case 12:
				// Goes through the overridden EndLevelTrigger below, which adds the completion
				// achievements.
				EndLevelTrigger();
				break;
			case 13:
				SteamManager.Instance.GetAchievement(25);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
				break;
			case 14:
				SteamManager.Instance.GetAchievement(26);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
				break;
			case 15:
				SteamManager.Instance.GetAchievement(27);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
				break;
			case 16:
				SaveCheckpoint(9);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
				break;
		}
	}

	/// <summary>
	/// Plays four voice lines in order with story entries 2 to 5. Each wait is at least the display
	/// time passed for that line; for example, the 14 s line is followed by a 15 s wait.
	/// </summary>
	IEnumerator Dialog1()
	{
		if (Localization.language == "English")
		{
			InterfaceController.instance.AddVoiceMessage("The sacrificial chamber is behind these stone gates. To open it, we will need to find all parts of a special key tablet and place them in the center of the main cave. ", 14, true);
			AddStoryDialogue(2);
			yield return new WaitForSeconds(15);
			InterfaceController.instance.AddVoiceMessage("Does it requires a blood sacrifice after that? ", 3, false);
			AddStoryDialogue(3);
			yield return new WaitForSeconds(3.5f);
			InterfaceController.instance.AddVoiceMessage("No. ", 1.5f, true);
			AddStoryDialogue(4);
			yield return new WaitForSeconds(2.5f);
			InterfaceController.instance.AddVoiceMessage("Shame... A missed opportunity. ", 3.7f, false);
			AddStoryDialogue(5);
			yield return new WaitForSeconds(4);
		}
		else
		{
			InterfaceController.instance.AddVoiceMessage("Жертвенная комната находится за этими массивными каменными воротами, чтобы открыть их нужно найти все части специальной плиты-ключа и поставить их на алтарь в центре. ", 14, true);
			AddStoryDialogue(2);
			yield return new WaitForSeconds(15);
			InterfaceController.instance.AddVoiceMessage("А кровавое жертвоприношение после этого не нужно? ", 3, false);
			AddStoryDialogue(3);
			yield return new WaitForSeconds(3.5f);
			InterfaceController.instance.AddVoiceMessage("Нет. ", 1.5f, true);
			AddStoryDialogue(4);
			yield return new WaitForSeconds(2.5f);
			InterfaceController.instance.AddVoiceMessage("Зря... Упущенная возможность. ", 3.7f, false);
			AddStoryDialogue(5);
			yield return new WaitForSeconds(4);
		}
	}

	/// <summary>
	/// Plays the boss intro dialogue. Battle music, the boss health bar and bossScript.BossAwake
	/// start only after the fifth line, about 20.6 s in (7 + 4.5 + 4.5 + 4.6). The last 11 s wait
	/// has nothing after it.
	/// </summary>
	IEnumerator StartBossFight()
	{
		if (Localization.language == "English")
		{
			InterfaceController.instance.AddVoiceMessage("There is nothing here...that's disappointing. ", 6, true);
			AddStoryDialogue(7);
			yield return new WaitForSeconds(7);
			InterfaceController.instance.AddVoiceMessage("Does your ass get jealous of the amounts of shit, that's coming out of your mouth?", 4, false);
			AddStoryDialogue(8);
			yield return new WaitForSeconds(4.5f);
			InterfaceController.instance.AddVoiceMessage("This doesn't even make a sense. ", 4, true);
			AddStoryDialogue(9);
			yield return new WaitForSeconds(4.5f);
			InterfaceController.instance.AddVoiceMessage("Yeah, whatever... Hey, this pile of rocks in the center is moving!", 4, false);
			AddStoryDialogue(10);
			yield return new WaitForSeconds(4.6f);
			InterfaceController.instance.AddVoiceMessage("looks like these tribesmen  managed to use the power of The Putrid ones... Prepare to fight.", 10, true);
			AddStoryDialogue(11);
			MusicManager.instance.ActivateMood(MusicMood.Battle, 3);
			InterfaceController.instance.bossHealth.gameObject.SetActive(true);
			bossScript.BossAwake();
			yield return new WaitForSeconds(11);
		}
		else
		{
			InterfaceController.instance.AddVoiceMessage("Тут ничего нет...это разочаровывает. ", 6, true);
			AddStoryDialogue(7);
			yield return new WaitForSeconds(7);
			InterfaceController.instance.AddVoiceMessage("Твоя задница не завидует дерьму, которое льётся у тебя из рта?", 4, false);
			AddStoryDialogue(8);
			yield return new WaitForSeconds(4.5f);
			InterfaceController.instance.AddVoiceMessage("Бессмыслица. ", 4, true);
			AddStoryDialogue(9);
			yield return new WaitForSeconds(4.5f);
			InterfaceController.instance.AddVoiceMessage("Ну и ладно... Слышь, эта куча камней в центре шевелится!", 4, false);
			AddStoryDialogue(10);
			yield return new WaitForSeconds(4.6f);
			InterfaceController.instance.AddVoiceMessage("Похоже туземцы нашли способ использовать энергию гнилых... Готовься к бою.", 10, true);
			AddStoryDialogue(11);
			MusicManager.instance.ActivateMood(MusicMood.Battle, 3);
			InterfaceController.instance.bossHealth.gameObject.SetActive(true);
			bossScript.BossAwake();
			yield return new WaitForSeconds(11);
		}
	}

	/// <summary>
	/// Reopens the final door that trigger 9 closed and hides the boss health bar. The end-level
	/// trigger is enabled later, by EndPortslActivate.
	/// </summary>
	public void BossDied()
	{
		StartCoroutine(EndPortslActivate());
		InterfaceController.instance.bossHealth.gameObject.SetActive(false);
		SteamManager.Instance.GetAchievement(57);
		finalDoor.SetBool("isOpen", true);
		finalDoorOcclusion.open = true;
		finalDoor.gameObject.GetComponent<AudioSource>().Play();
	}

	/// <summary>
	/// After a 2 s pause and two voice lines (14.5 s and 3 s waits), endLevelTrigger is activated.
	/// The level can therefore be finished no sooner than about 19.5 s after the boss dies.
	/// </summary>
	IEnumerator EndPortslActivate()
	{
		yield return new WaitForSeconds(2);
		if (Localization.language == "English")
		{
			InterfaceController.instance.AddVoiceMessage("I believe I found our next destination. I have traced The Putrid Ones to a place familiar to you. Prepare to visit Earth’s past.", 14, true);
			AddStoryDialogue(12);
			yield return new WaitForSeconds(14.5f);
			InterfaceController.instance.AddVoiceMessage("I hope it's not a wild west times. ", 3, true);
			AddStoryDialogue(13);
			yield return new WaitForSeconds(3);
		}
		else
		{
			InterfaceController.instance.AddVoiceMessage("Мне кажется я нашел следующее место назначения. Здесь есть энергетический след, который ведет нас в другое место и в другое время... Приготовься посетить свою планету в прошлом.", 14, true);
			AddStoryDialogue(12);
			yield return new WaitForSeconds(14.5f);
			InterfaceController.instance.AddVoiceMessage("Надесь это не Дикий Запад. ", 3, true);
			AddStoryDialogue(13);
			yield return new WaitForSeconds(3);
		}
		endLevelTrigger.gameObject.SetActive(true);
	}

	/// <summary>
	/// Each EndWave method saves the next checkpoint (2, 3, 4 and 5 for waves 1 to 4) and returns
	/// to calm music. EndWave1, EndWave3 and EndWave4 also unlock the doors that their wave's
	/// starting trigger locked.
	/// </summary>
	public void EndWave1()
	{
		levelDoors[0].isLocked = false;
		levelDoors[1].isLocked = false;
		SaveCheckpoint(2);
		InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
		MusicManager.instance.ActivateMood(MusicMood.Calm, 3);
		SteamManager.Instance.GetAchievement(52);
	}

	public void EndWave2()
	{
		SaveCheckpoint(3);
		InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
		MusicManager.instance.ActivateMood(MusicMood.Calm, 3);
		SteamManager.Instance.GetAchievement(53);
	}

	/// <summary>
	/// Reopens doors 3 and 4, which trigger 3 sealed.
	/// </summary>
	public void EndWave4()
	{
		levelDoors[3].isLocked = false;
		levelDoors[4].isLocked = false;
		SaveCheckpoint(5);
		InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
		MusicManager.instance.ActivateMood(MusicMood.Calm, 3);
	}

	public void EndWave3()
	{
		levelDoors[2].isLocked = false;
		SaveCheckpoint(4);
		InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
		MusicManager.instance.ActivateMood(MusicMood.Calm, 3);
		SteamManager.Instance.GetAchievement(54);
	}

	public override void EnemyDied(BaseEnemy en)
	{
		base.EnemyDied(en);
	}

	/// <summary>
	/// Rebuilds level state from allGos instead of replaying triggers. An inactive allGos[3] means
	/// the green doors are open, and an inactive allGos[0], [1], [2] or [12] means tablet part 0,
	/// 1, 2 or 3 was collected.
	/// </summary>
	public override void NoStartCutscene()
	{
			if (!allGos[3].activeSelf)
			{
				for (int i = 0; i < greenDoors.Length; i++)
					greenDoors[i].isLocked = false;
				greenDoorGran.SetActive(false);
				greenDoorGran2.SetActive(false);
				InterfaceController.instance.missionChecks[2].enabled = true;
			}
			sacrificesCollected[0] = !allGos[0].activeSelf;
			sacrificesCollected[1] = !allGos[1].activeSelf;
			sacrificesCollected[2] = !allGos[2].activeSelf;
			sacrificesCollected[3] = !allGos[12].activeSelf;
			// The final door is reopened only if all four pieces are shown, allGos[10] is still
			// active and allGos[4] is inactive.
			if (tabletsAssebled[0].activeSelf && tabletsAssebled[1].activeSelf && tabletsAssebled[2].activeSelf && tabletsAssebled[3].activeSelf && allGos[10].activeSelf && !allGos[4].activeSelf)
			{
				finalDoor.SetBool("isOpen", true);
				finalDoorOcclusion.open = true;
				InterfaceController.instance.missionChecks[0].enabled = true;
			}

			// Uses the same counting as the altar trigger, so the mission text matches the active
			// pieces.
			int assebled = 0;
			for (int i = 0; i < tabletsAssebled.Length; i++)
			{
				if (tabletsAssebled[i].activeSelf)
					assebled++;
			}
			InterfaceController.instance.missionsGos[1].SetActive(true);
			InterfaceController.instance.missions[1].text = (Localization.language == "English" ? "Plate parts assembled: " : "Частей плиты поставлено: ") +
                assebled + "/4";
			InterfaceController.instance.missionChecks[1].enabled = assebled == 4;

			// An inactive allGos[10] replays the whole boss intro, dialogue included.
			// StartBossFight does not touch the final door, so the door stays as set above.
			if (!allGos[10].activeSelf)
			{
				StartCoroutine(StartBossFight());
			}
	}

	/// <summary>
	/// Starts only the delayed opening dialogue.
	/// </summary>
	public override void StartCutscene()
	{

			StartCoroutine(StartTooltip());
	}

	IEnumerator StartTooltip()
	{
		yield return new WaitForSeconds(1);
		if (Localization.language == "English")
		{
			InterfaceController.instance.AddVoiceMessage("The source is nearby. I can feel an energy flowing through me.", 9, true);
			AddStoryDialogue(0);
			yield return new WaitForSeconds(10);
			InterfaceController.instance.AddVoiceMessage("Do you get aroused by this or something?", 3, false);
			AddStoryDialogue(1);
		}
		else
		{
			InterfaceController.instance.AddVoiceMessage("Источник энергии неподалеку. Я чувствую поток энергии сквозь меня", 9, true);
			AddStoryDialogue(0);
			yield return new WaitForSeconds(10);
			InterfaceController.instance.AddVoiceMessage("Тебя чё это возбуждает?", 3, false);
			AddStoryDialogue(1);
		}
	}

    /// <summary>
    /// After the base handling, grants one completion achievement, one more at difficulty 2 or
    /// higher and another at 3 or higher, so difficulty 3 grants all three.
    /// </summary>
    public override void EndLevelTrigger()
    {
        base.EndLevelTrigger();
        SteamManager.Instance.GetAchievement(6);
        if (currentDifficulty >= 2)
            SteamManager.Instance.GetAchievement(7);
        if (currentDifficulty >= 3)
            SteamManager.Instance.GetAchievement(8);
    }
}
