/*
 * Runs a level with three waves whose triggers set level 13 music moods, secrets, checkpoints and
 * the level end; wave ends switch wave objects off, return music to Calm and save checkpoints.
 * Ending the level grants achievements by difficulty.
 */
using UnityEngine;

public class Rumble3Manager : LevelManagerBase {

    public override void Start()
    {
        base.Start();
        InterfaceController.instance.levelsMaps[10].SetActive(true);
        InterfaceController.instance.missionsGos[0].SetActive(true);
        InterfaceController.instance.missions[0].text = Localization.language == "English" ? "Find the way to the source of invasion." : "Найдите путь к источнику вторжения.";
    }

    /// <summary>
    /// Overrides with an empty body and does not call the base version, so nothing runs here when
    /// there is no start cutscene.
    /// </summary>
    public override void NoStartCutscene()
    {

    }

    /// <summary>
    /// Deactivates the trigger first, then handles its number; numbers with no case do nothing
    /// more.
    /// </summary>
    public override void LevelTriggerEntered(LevelTrigger trigger)
    {
        trigger.gameObject.SetActive(false);
        switch (trigger.number)
        {
            case 0:
                StartCoroutine(Wave(0));
                break;
            case 1:
                StartCoroutine(Wave(1));
                allGos[0].SetActive(true);
                // Level 13 selects the rockFast player in MusicManager, and trigger 3 sets only
                // the Tension mood.
                MusicManager.instance.ActivateMood(MusicMood.Battle, 13);
                break;
            case 2:
                StartCoroutine(Wave(2));
                allGos[1].SetActive(true);
                allGos[2].SetActive(true);
                MusicManager.instance.ActivateMood(MusicMood.Battle, 13);
                break;
            case 3:
                MusicManager.instance.ActivateMood(MusicMood.Tension, 13);
                break;
            case 4:
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
                break;
            case 5:
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
                break;
            case 6:
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
                break;
            // Checkpoints 2 and 4 come from triggers, while 1 and 3 come from EndWave1 and
            // EndWave2.
            case 7:
                SaveCheckpoint(2);
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
                break;
            case 8:
                SaveCheckpoint(4);
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
                break;
            case 9:
                EndLevelTrigger();
                break;
        }
    }

    public void EndWave1(){
        SaveCheckpoint(1);
        InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
    }

    public void EndWave2(){
        allGos[0].SetActive(false);
        MusicManager.instance.ActivateMood(MusicMood.Calm, 13);
        SaveCheckpoint(3);
        InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
    }

    /// <summary>
    /// Switches off both objects that trigger 2 switched on and returns music to Calm, with no
    /// checkpoint.
    /// </summary>
    public void EndWave3(){
        allGos[1].SetActive(false);
        allGos[2].SetActive(false);
        MusicManager.instance.ActivateMood(MusicMood.Calm, 13);
    }

    /// <summary>
    /// Achievement 6 at any difficulty, 7 at difficulty 2 or more and 8 at 3 or more.
    /// </summary>
    public override void EndLevelTrigger(){
        base.EndLevelTrigger();
        SteamManager.Instance.GetAchievement(6);
        if (currentDifficulty >= 2){
            SteamManager.Instance.GetAchievement(7);
        }
        if (currentDifficulty >= 3){
            SteamManager.Instance.GetAchievement(8);
        }
    }
}
