/*
 * Drives level 5, a lift descent through three stops with locked-door fights in between, by
 * reacting to numbered trigger volumes, enemy deaths and wave-end calls. LevelTriggerEntered is
 * the hub: it locks doors and starts waves, sends the lift animator to the next "Position", opens
 * barriers and saves checkpoints. The EndWave methods unlock the doors again. Clearing every
 * listed first-floor enemy enables the first lift trigger. When the level starts without its
 * cutscene, NoStartCutscene reads which allGos entries are active and snaps the lift back to the
 * matching stop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Level5Manager : LevelManagerBase
{
	#region Fields

	/// <summary>
	/// Its "Position" integer (1 to 3) picks the stop the lift animates to. Sending or stopping the
	/// lift sets "jumping" to false. Only NoStartCutscene sets it to true, when it restores a stop.
	/// </summary>
	public Animator LiftAnim;
	public Animator liftBarrier1;
	public Animator LiftBarrier2;

	public Door[] levelDoors;

	public AudioSource liftSource;
	/// <summary>
	/// Indexed by stop. A lift start clip plays at index position-1 and the end clip at index
	/// position, so trigger 7 needs at least four entries (index 3).
	/// </summary>
	public AudioSource[] liftBarriersSources;

	public AudioClip liftStart;
	public AudioClip liftEnd;

	/// <summary>
	/// Shrinks as listed enemies die. Once it is empty, EnemyDied enables the first lift trigger.
	/// </summary>
	public List<GameObject> firstFloorEnemies;

	/// <summary>
	/// Index 0 is enabled by EnemyDied, 1 by trigger 4 and 2 by trigger 6. Each later lift leg
	/// stays unreachable until the step before it has run.
	/// </summary>
	public GameObject[] liftMoveTriggers;

	#endregion

	#region Level

	public override void Start()
	{
		base.Start();
		MusicManager.instance.ActivateMood(MusicMood.Calm, 5);

		InterfaceController.instance.missionsGos[0].SetActive(true);
		InterfaceController.instance.missions[0].text = (Localization.language == "English" ? "Find the way to the caves." : "Найдите путь к пещере.");

		InterfaceController.instance.levelsMaps[4].SetActive(true);
    }
    public override void LevelTriggerEntered(LevelTrigger trigger)
    {
        // Hiding the trigger first makes each trigger number fire once, unless code such as the
        // liftMoveTriggers activations turns it back on.
        trigger.gameObject.SetActive(false);
        switch (trigger.number)
        {
            // Sends the lift to stop 1. The looping liftSource runs until liftStopSound ends it 20
            // seconds later at barrier source 1.
            case 0:
				{
					LiftAnim.SetBool("jumping", false);
                    LiftAnim.SetInteger("Position", 1);
                    liftSource.Play();
                    liftBarriersSources[0].PlayOneShot(liftStart);
                    StartCoroutine(liftStopSound(20, 1));
                    allGos[3].SetActive(true);
                }
                break;
            case 1:
			{
					// This door stays locked until EndWave1 clears it.
					levelDoors[0].isLocked = true;
					StartCoroutine(Wave(0));
					MusicManager.instance.ActivateMood(MusicMood.Battle, 5);
            } break;
            case 2:
			{
					levelDoors[1].isLocked = true;
					StartCoroutine(Wave(1));
					MusicManager.instance.ActivateMood(MusicMood.Battle, 5);
            } break;
            case 3:
			{
					// All four doors are released together by EndWave3.
					levelDoors[2].isLocked = true;
					levelDoors[3].isLocked = true;
					levelDoors[4].isLocked = true;
					levelDoors[5].isLocked = true;
					StartCoroutine(Wave(2));
					MusicManager.instance.ActivateMood(MusicMood.Battle, 5);
            } break;
            // Arrival at stop 1: this opens the first barrier and enables the next lift trigger
            // before saving.
            case 4:
			{
					liftMoveTriggers[1].SetActive(true);
					liftBarrier1.SetTrigger("Open");
					SaveCheckpoint(3);
					InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);
					levelSoundsSource.PlayOneShot(levelSounds[0]);
            } break;
            case 5:
                {
                    LiftAnim.SetBool("jumping", false);
                    LiftAnim.SetInteger("Position", 2);
                    liftSource.Play();
                    liftBarriersSources[1].PlayOneShot(liftStart);
                    StartCoroutine(liftStopSound(20, 2));
                    allGos[4].SetActive(true);
                }
                break;
            case 6:
                {
                    liftMoveTriggers[2].SetActive(true);
                    LiftBarrier2.SetTrigger("Open");
					SaveCheckpoint(4);
					InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);
					levelSoundsSource.PlayOneShot(levelSounds[0]);
                }
                break;
            case 7:
                {
                    LiftAnim.SetBool("jumping", false);
                    LiftAnim.SetInteger("Position", 3);
                    liftSource.Play();
                    liftBarriersSources[2].PlayOneShot(liftStart);
                    // This leg waits 40 seconds instead of 20 before the stop sound. The end-level
                    // trigger is enabled at departure, not on arrival.
                    StartCoroutine(liftStopSound(40, 3));
                    endLevelTrigger.SetActive(true);
                }
                break;
			// Each secret case passes its own achievement number and shows the same green message
			// for 2 seconds.
			case 8://secret
				SteamManager.Instance.GetAchievement(33);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2);
				break;
            case 9:
                SaveCheckpoint(2);
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);
                break;
            case 10:
                EndLevelTrigger();
                break;
			case 11:
				MusicManager.instance.ActivateMood(MusicMood.Tension, 5);
				break;
			case 12://secret
				SteamManager.Instance.GetAchievement(34);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2);
				break;
			case 13://secret
				SteamManager.Instance.GetAchievement(35);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2);
				break;
			case 14://secret
				SteamManager.Instance.GetAchievement(36);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2);
				break;
			case 15://secret
				SteamManager.Instance.GetAchievement(37);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2);
				break;
		}
	}

	/// <summary>
	/// Waits time seconds, then stops the lift loop and plays the end clip at the barrier source of
	/// the destination stop. For example, (20, 2) plays at liftBarriersSources[2] twenty seconds
	/// after trigger 5.
	/// </summary>
	private IEnumerator liftStopSound(float time, int partStop)
    {
        yield return new WaitForSeconds(time);
        liftSource.Stop();
        liftBarriersSources[partStop].PlayOneShot(liftEnd);
        LiftAnim.SetBool("jumping", false);
    }

    /// <summary>
    /// Each EndWave method undoes the door locks set by triggers 1, 2 and 3 in turn and changes the
    /// music mood.
    /// </summary>
    public void EndWave1()
    {
        levelDoors[0].isLocked = false;
		MusicManager.instance.ActivateMood(MusicMood.Tension, 5);
	}
    public void EndWave2()
    {
        levelDoors[1].isLocked = false;
		MusicManager.instance.ActivateMood(MusicMood.Calm, 5);
	}
    public void EndWave3()
    {
        levelDoors[2].isLocked = false;
		levelDoors[3].isLocked = false;
		levelDoors[4].isLocked = false;
		levelDoors[5].isLocked = false;
		MusicManager.instance.ActivateMood(MusicMood.Tension, 5);
		SteamManager.Instance.GetAchievement(56);
	}


	public override void EnemyDied(BaseEnemy en)
	{
		base.EnemyDied(en);
		// Enemies that are not in the list get only the base handling.
		if (firstFloorEnemies.Contains(en.gameObject))
		{
			firstFloorEnemies.Remove(en.gameObject);
			// The activeSelf check keeps the checkpoint and the banter from running twice if the
			// list is already empty when the trigger has been enabled by other means.
			if (firstFloorEnemies.Count == 0 && !liftMoveTriggers[0].activeSelf)
			{
				liftMoveTriggers[0].SetActive(true);
				SaveCheckpoint(1);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);
				MusicManager.instance.ActivateMood(MusicMood.Calm, 5);
				StartCoroutine(Liftbanter());
			}
		}
    }

	/// <summary>
	/// Each wait is half a second longer than the duration passed to the matching voice message, so
	/// the lines do not overlap: 11 then 11.5, 7 then 7.5, 1 then 1.5.
	/// </summary>
	IEnumerator Liftbanter()
	{
        if (Localization.language == "English")
        {
            InterfaceController.instance.AddVoiceMessage("There is an elevator here, that will get you deeper down. Use the control panel at the center to start it.", 11, true);
            AddStoryDialogue(0, false);
            yield return new WaitForSeconds(11.5f);
            InterfaceController.instance.AddVoiceMessage("What they are doing here is wrong... on so many levels. He he he", 7, false);
            AddStoryDialogue(1, false);
            yield return new WaitForSeconds(7.5f);
            InterfaceController.instance.AddVoiceMessage("Please stop", 1, true);
            AddStoryDialogue(2, false);
            yield return new WaitForSeconds(1.5f);
        }
        else {
            InterfaceController.instance.AddVoiceMessage("Тут есть лифт, который доставит тебя глубже вниз. Используй контрольную панель в центре комнаты чтобы активировать его.", 11, true);
            AddStoryDialogue(0, false);
            yield return new WaitForSeconds(11.5f);
            InterfaceController.instance.AddVoiceMessage("То что здесь происходит это ужасно... на нескольких уровнях", 7, false);
            AddStoryDialogue(1, false);
            yield return new WaitForSeconds(7.5f);
            InterfaceController.instance.AddVoiceMessage("Пожалуйста хватит", 1, true);
            AddStoryDialogue(2, false);
            yield return new WaitForSeconds(1.5f);
        }
    }

	/// <summary>
	/// Checks run from the top stop downward and return at the first match, so an earlier active
	/// allGos entry wins over later ones. If no case matches, the lift is left as it is.
	/// </summary>
	public override void NoStartCutscene()
	{
		base.NoStartCutscene();
		// The lift is still at the top. The object carrying liftSource is moved there and no
		// animator change is needed.
		if (allGos[0].activeSelf)
		{
			(liftSource).gameObject.transform.position = new Vector3(8, -3.14f, -50);
			return;
		}
		// This is stop 1. Setting "jumping" makes the animator go to the restored Position.
		if (allGos[1].activeSelf || allGos[3].activeSelf)
		{
			(liftSource).gameObject.transform.position = new Vector3(8, -34.67f, -50);
			LiftAnim.SetInteger("Position", 1);
			LiftAnim.SetBool("jumping", true);
			// The barrier is opened only when allGos[1] is active and allGos[3] is not.
			if (!allGos[3].activeSelf && allGos[1].activeSelf)
			{
				liftBarrier1.SetTrigger("Open");
			}
			return;
		}

		if (allGos[2].activeSelf || allGos[4].activeSelf)
		{
			(liftSource).gameObject.transform.position = new Vector3(8, -67.77f, -50);
			LiftAnim.SetInteger("Position", 2);
			LiftAnim.SetBool("jumping", true);
			if (!allGos[4].activeSelf && allGos[2].activeSelf)
			{
				LiftBarrier2.SetTrigger("Open");
			}
			return;
		}
		// Stop 3 is restored only when entries 0 to 4 are all inactive and allGos[54] is still
		// active.
		if (!allGos[0].activeSelf && !allGos[1].activeSelf && !allGos[2].activeSelf && !allGos[3].activeSelf && !allGos[4].activeSelf && allGos[54].activeSelf)
		{
			(liftSource).gameObject.transform.position = new Vector3(8, -155.62f, -50);
			LiftAnim.SetInteger("Position", 3);
			LiftAnim.SetBool("jumping", true);
			return;
		}
	}


	public override void EndLevelTrigger()
	{
		base.EndLevelTrigger();

		SteamManager.Instance.GetAchievement(12);
		// The achievements stack: difficulty 2 grants 12 and 13, difficulty 3 or higher grants all
		// three.
		if (currentDifficulty >= 2)
		{
			SteamManager.Instance.GetAchievement(13);
		}
		if (currentDifficulty >= 3)
		{
			SteamManager.Instance.GetAchievement(14);
		}
	}
	#endregion
}
