/*
 * Runs the second level's scripted flow on top of LevelManagerBase. The level has three totems
 * (blue, green, yellow) tracked in obelisksActivated. Each totem trigger sets its flag, lights its
 * statue source and receiver pair, and calls CheckDoor, which refreshes the "n/3" mission counter
 * and opens the temple door once all three are set. The green totem releases caged dogs and counts
 * their deaths in EnemyDied until its checkpoint is saved. NoStartCutscene rebuilds the totem
 * flags from the active state of scene objects. In demo mode the end-of-level objects swap and
 * achievements are withheld.
 */
using UnityEngine;
using System.Collections;

public class Level2Manager : LevelManagerBase
{
    /// <summary>
    /// The four objects below are toggled only in demo mode: demo pickups and the demo label are
    /// shown, while the next-level object and the normal completion label are hidden.
    /// </summary>
    public GameObject startDemoPickups;
    public GameObject endNextLevel;
    public GameObject DEmoCompletedLabel;
    public GameObject levelCompletedLabel;
    /// <summary>
    /// One source and receiver pair per totem; setting activated on both is how a totem shows as
    /// lit. The pairs are blue for trigger 1, green for trigger 2 and yellow for trigger 3.
    /// </summary>
    public Leve2StatueIllum GreenSource;
    public Leve2StatueIllum greenReceiver;
    public Leve2StatueIllum blueSource;
    public Leve2StatueIllum blueReceiver;
    public Leve2StatueIllum YellowSource;
    public Leve2StatueIllum YellowReceiver;
    /// <summary>
    /// Both block doors are switched on when trigger 4 starts wave 3.
    /// </summary>
    public GameObject blockDoor1;
    public GameObject blockdoor2;
    public GameObject endDoor;
    /// <summary>
    /// The green totem's dogs and cages. DogsSpawn1 reads dogs1 up to index 17 and dogsCages1 up to
    /// index 5, so they need at least 18 and 6 entries.
    /// </summary>
    public BaseEnemy[] dogs1;
    public Animator[] dogsCages1;
    public GameObject templeDoor;
    /// <summary>
    /// The yellow totem's dogs and cages. DogsSpawn reads dogs up to index 8 and dogsCages up to
    /// index 2.
    /// </summary>
    public BaseEnemy[] dogs;
    public Animator[] dogsCages;
    /// <summary>
    /// Set while the green dog attack is being counted; dosKilled counts those deaths and is never
    /// reset.
    /// </summary>
    bool dogsSpawn1;
    int dosKilled;
    /// <summary>
    /// Indices 0, 1 and 2 are the blue, green and yellow totems.
    /// </summary>
    bool[] obelisksActivated = new bool[3];
    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
        InterfaceController.instance.missionsGos[0].SetActive(true);
        InterfaceController.instance.missions[0].text = Localization.language == "English" ? "Find the entrance to the temple." : "Найдите вход в храм";
        InterfaceController.instance.missionsGos[1].SetActive(true);
        // The counter starts at 0/3, and CheckDoor rewrites it in the same format.
        InterfaceController.instance.missions[1].text = Localization.language == "English" ? "Totems activated: 0/3" : "Тотемов активировано: 0/3";
        MusicManager.instance.ActivateMood(MusicMood.Calm, 2);
        InterfaceController.instance.levelsMaps[1].SetActive(true);
        // Demo mode only switches these four objects; a full game never touches them here, so they
        // keep their scene state.
        if (isDemo)
        {
            startDemoPickups.SetActive(true);
            endNextLevel.SetActive(false);
            DEmoCompletedLabel.SetActive(true);
            levelCompletedLabel.SetActive(false);   
        }
    }

    public override void Update()
    {
        base.Update();
    }

    public override void LevelTriggerEntered(LevelTrigger trigger)
    {
        // Switched off before the switch runs; a number with no case is just deactivated.
        trigger.gameObject.SetActive(false);
        switch (trigger.number)
        {
            case 0:
                StartCoroutine(Wave(0));
                MusicManager.instance.ActivateMood(MusicMood.Battle, 2);
                break;
            case 1:
                StartCoroutine(Wave(1));
                // The flag is set before CheckDoor so the counter and door check already include
                // this totem.
                obelisksActivated[0] = true;
                CheckDoor();
                blueSource.activated = true;
                blueReceiver.activated = true;
                levelSoundsSource.PlayOneShot(levelSounds[0]);
                MusicManager.instance.ActivateMood(MusicMood.Battle, 2);
                break;
            case 2:
                obelisksActivated[1] = true;
                // The green totem has no Wave call; its fight is the dog release, and EnemyDied
                // ends it.
                StartCoroutine(DogsSpawn1());
                CheckDoor();
                GreenSource.activated = true;
                greenReceiver.activated = true;
                levelSoundsSource.PlayOneShot(levelSounds[0]);
                MusicManager.instance.ActivateMood(MusicMood.Battle, 2);
                AddStoryDialogue(5);
                // This message uses the two-argument overload and is English in both languages.
                InterfaceController.instance.AddVoiceMessage("Who let the dogs out... woof woof woof woof woof ", 4);
                break;
            case 3:
                obelisksActivated[2] = true;
                // The dog release and wave 2 start together and run in parallel.
                StartCoroutine(DogsSpawn());
                StartCoroutine(Wave(2));
                CheckDoor();
                YellowSource.activated = true;
                YellowReceiver.activated = true;
                levelSoundsSource.PlayOneShot(levelSounds[0]);
                MusicManager.instance.ActivateMood(MusicMood.Battle, 2);
                break;
            case 4:
                // Both block doors are switched on as wave 3 starts.
                blockDoor1.SetActive(true);
                blockdoor2.SetActive(true);
                StartCoroutine(Wave(3));
                MusicManager.instance.ActivateMood(MusicMood.Battle, 2);
                break;
            case 5:
                // Secret triggers 5 to 9 award achievements 19 to 23 only outside demo mode, but
                // the green message shows in both modes.
                if (!isDemo)
                   SteamManager.Instance.GetAchievement(19);
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
                break;
            case 6:
                if (!isDemo)
                   SteamManager.Instance.GetAchievement(20);
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
                break;
            case 7:
                if (!isDemo)
                    SteamManager.Instance.GetAchievement(21);
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
                break;
            case 8:
                if (!isDemo) { 
                SteamManager.Instance.GetAchievement(22);
                }
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
                break;
            case 9:
                if (!isDemo)
                    SteamManager.Instance.GetAchievement(23);
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
                break;
            case 10:
                // Triggers 10 and 11 save checkpoints 1 and 5; checkpoints 2 to 4 come from the
                // FinishBlueWave, FinishGreenWave and FinishYellowWave methods.
                SaveCheckpoint(1);
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
                break;
            case 11:
                SaveCheckpoint(5);
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
                break;
            case 12:
                EndLevelTrigger();
                break;
        }
    }

    void CheckDoor()
    {
        // The door opens only when all three flags are set. The counter below is recomputed from
        // scratch, so repeated calls with the same flags give the same text. Example: blue and
        // green set gives "Totems activated: 2/3" and the door stays.
        if (obelisksActivated[0] && obelisksActivated[1] && obelisksActivated[2])
        {
            templeDoor.SetActive(false);
        }
        int n = 0;
        for (int i = 0; i < obelisksActivated.Length; i++)
        {
            if (obelisksActivated[i])
                n++;
        }
        // Slot 1 is re-shown each call, so the counter is visible even if something hid it.
        InterfaceController.instance.missionsGos[1].SetActive(true);
        InterfaceController.instance.missions[1].text = (Localization.language == "English" ? "Totems activated: " : "Тотемов активировано: ") + n + "/3";
        // The check mark is only ever enabled here, never cleared.
        if (n == 3)
        {
            InterfaceController.instance.missionChecks[1].enabled = true;
        }
    }

    public void FinishBlueWave()
    {
        // Saves checkpoint 2, returns the music to Calm and awards achievement 50 outside demo
        // mode; the green and yellow versions save 3 and 4 and award nothing.
        SaveCheckpoint(2);
        InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
        MusicManager.instance.ActivateMood(MusicMood.Calm, 2);
        if (!isDemo)
           SteamManager.Instance.GetAchievement(50);
    }

    /// <summary>
    /// Called from EnemyDied once the 18th counted dog dies.
    /// </summary>
    public void FinishGreenWave()
    {
        SaveCheckpoint(3);
        InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
        MusicManager.instance.ActivateMood(MusicMood.Calm, 2);
    }

    public void FinishYellowWave()
    {
        SaveCheckpoint(4);
        InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
        MusicManager.instance.ActivateMood(MusicMood.Calm, 2);
    }

    /// <summary>
    /// Explains the three-totem rule once wave 1 ends; both languages use story dialogue index 3.
    /// </summary>
    public void EndWave1()
    {
        MusicManager.instance.ActivateMood(MusicMood.Tension, 2);
        if (Localization.language == "English")
        {
            InterfaceController.instance.AddVoiceMessage("The temple is locked from invasion. It won't let you in, until you conquer 3 guarding totems in the village. Just get close enough to any totem, and I will do the rest.", 14, true);
            AddStoryDialogue(3);
        }
        else
        {
            InterfaceController.instance.AddVoiceMessage("Храм запечатан от вторжения. Он не пустит тебя внутрь, пока ты не покоришь 3 охранных тотема здесь в деревне. Просто подойди поближе, и я сделаю все остальное.", 14, true);
            AddStoryDialogue(3);
        }
    }

    /// <summary>
    /// Opens six cages, and each trio is released 0.7 seconds after its cage opens. Cages open in
    /// pairs a second apart, with ten seconds between pairs: at 0, 1.7, 12.4, 14.1, 24.8 and 26.5
    /// seconds, so the last trio is out at 27.2 seconds. Each dog's component is enabled before
    /// OnAggro is called on it.
    /// </summary>
    IEnumerator DogsSpawn1()
    {
        // Set first so that deaths of these dogs count from the moment the first cage opens.
        dogsSpawn1 = true;
        dogsCages1[0].SetBool("isOpen", true);
        yield return new WaitForSeconds(.7f);
        dogs1[0].enabled = true;
        dogs1[0].OnAggro();
        dogs1[1].enabled = true;
        dogs1[1].OnAggro();
        dogs1[2].enabled = true;
        dogs1[2].OnAggro();
        yield return new WaitForSeconds(1f);
        dogsCages1[1].SetBool("isOpen", true);
        yield return new WaitForSeconds(.7f);
        dogs1[3].enabled = true;
        dogs1[3].OnAggro();
        dogs1[4].enabled = true;
        dogs1[4].OnAggro();
        dogs1[5].enabled = true;
        dogs1[5].OnAggro();

        yield return new WaitForSeconds(10f);
        dogsCages1[2].SetBool("isOpen", true);
        yield return new WaitForSeconds(.7f);
        dogs1[6].enabled = true;
        dogs1[6].OnAggro();
        dogs1[7].enabled = true;
        dogs1[7].OnAggro();
        dogs1[8].enabled = true;
        dogs1[8].OnAggro();

        yield return new WaitForSeconds(1f);
        dogsCages1[3].SetBool("isOpen", true);
        yield return new WaitForSeconds(.7f);
        dogs1[9].enabled = true;
        dogs1[9].OnAggro();
        dogs1[10].enabled = true;
        dogs1[10].OnAggro();
        dogs1[11].enabled = true;
        dogs1[11].OnAggro();
        yield return new WaitForSeconds(10f);
        dogsCages1[4].SetBool("isOpen", true);
        yield return new WaitForSeconds(.7f);
        dogs1[12].enabled = true;
        dogs1[12].OnAggro();
        dogs1[13].enabled = true;
        dogs1[13].OnAggro();
        dogs1[14].enabled = true;
        dogs1[14].OnAggro();
        yield return new WaitForSeconds(1);
        dogsCages1[5].SetBool("isOpen", true);
        yield return new WaitForSeconds(.7f);
        dogs1[15].enabled = true;
        dogs1[15].OnAggro();
        dogs1[16].enabled = true;
        dogs1[16].OnAggro();
        dogs1[17].enabled = true;
        dogs1[17].OnAggro();
        
    }

    IEnumerator DogsSpawn()
    {
        // i takes the values 0, 3 and 6, so i/3 opens cages 0, 1 and 2, and each cage releases
        // dogs i to i+2. The 9 second wait also runs after the last trio, so the routine ends 29.1
        // seconds after it starts.
        for (int i = 0; i < 9; i+=3)
        {
            dogsCages[i/3].SetBool("isOpen", true);
            yield return new WaitForSeconds(.7f);
            dogs[i].enabled = true;
            dogs[i].OnAggro();
            dogs[i+1].enabled = true;
            dogs[i+1].OnAggro();
            dogs[i+2].enabled = true;
            dogs[i+2].OnAggro();
            yield return new WaitForSeconds(9f);
        }
    }

    public override void EnemyDied(BaseEnemy en)
    {
        base.EnemyDied(en);
        // Only the first attack's dogs count while the flag is set, so the green checkpoint
        // waits for all 18 of them.
        if (dogsSpawn1 && System.Array.IndexOf(dogs1, en) >= 0)
        {
            dosKilled++;
            // 6 * 3 is six cages of three dogs. Clearing the flag makes sure FinishGreenWave runs
            // once, even if more of these dogs die later.
            if (dosKilled >= 6 * 3)
            {
                dogsSpawn1 = false;
                FinishGreenWave();

            }
        }
    }

    public void EndLastWave()
    {
        // Opens the end door, checks off mission 0, switches the music to Tension and awards
        // achievement 51 outside demo mode.
        endDoor.SetActive(false);
        InterfaceController.instance.missionChecks[0].enabled = true;
        MusicManager.instance.ActivateMood(MusicMood.Tension, 2);
        if (!isDemo)
            SteamManager.Instance.GetAchievement(51); 
    }

    public override void NoStartCutscene()
    {
        // Rebuilds totem state without replaying triggers: an inactive allGos[60], [59] or [61]
        // marks the blue, green or yellow totem as done and lights its statues. CheckDoor then
        // brings the door and counter in line with the result.
        if (!allGos[60].activeSelf)
        {
            obelisksActivated[0] = true;
            blueSource.activated = true;
            blueReceiver.activated = true;
        }

        if (!allGos[59].activeSelf)
        {
            obelisksActivated[1] = true;
            GreenSource.activated = true;
            greenReceiver.activated = true;

        }
        if (!allGos[61].activeSelf)
        {
            obelisksActivated[2] = true;
            YellowSource.activated = true;
            YellowReceiver.activated = true;
        }
       
        CheckDoor();
    }

    public override void StartCutscene()
    {
        base.StartCutscene();
        StartCoroutine(StartTooltip());
      
       
    }
    /// <summary>
    /// After a 1 second delay the Tab hint stays up for 30 seconds while three lines play. Each
    /// wait covers its line: 23 seconds for a 22 second line, then 3.2 and 3.
    /// </summary>
    IEnumerator StartTooltip()
    {
       
        yield return new WaitForSeconds(1f);
        InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Press Tab to open inventory and look at map, \n upgrade your weapons and player stats." : "Нажмите Tab чтобы открыть инвентарь и посмотреть \n карту, улучшить оружие и ваши характеристики", Color.white, 30f);
        if (Localization.language == "English")
        {
            InterfaceController.instance.AddVoiceMessage("It is a time for you to start using your powers, Void Walker. You can use the energy, that you get from enemies you are killing. Try to infuse your weapons with it, and you will see that they are getting more powerful.", 22, true);
            AddStoryDialogue(0);
            yield return new WaitForSeconds(23);
            InterfaceController.instance.AddVoiceMessage("This is the first thing you said, that's kinda cool. ", 3, false);
            AddStoryDialogue(1);
            yield return new WaitForSeconds(3.2f);
            InterfaceController.instance.AddVoiceMessage("I knew you 'd like it. ", 3, true);
            AddStoryDialogue(2);
            yield return new WaitForSeconds(3);
        }
        else
        {
            InterfaceController.instance.AddVoiceMessage("Ты можешь использовать энергию, которую получаешь, убивая врагов. Попробуй наполнить ей свое оружие, и ты увидишь как оно станет сильнее.", 22, true);
            AddStoryDialogue(0);
            yield return new WaitForSeconds(23);
            InterfaceController.instance.AddVoiceMessage("Это первая хоть какая-то крутая вещь, которую ты сказал ", 3, false);
            AddStoryDialogue(1);
            yield return new WaitForSeconds(3.2f);
            InterfaceController.instance.AddVoiceMessage("Я знал что тебе понравится ", 3, true);
            AddStoryDialogue(2);
            yield return new WaitForSeconds(3);
        }
            yield return new WaitForSeconds(2);
    }

    public override void EndLevelTrigger()
    {
        base.EndLevelTrigger();
        // All three awards are withheld in demo mode. Outside it, the difficulty checks add up:
        // currentDifficulty 2 awards 3 and 4, and 3 awards 3, 4 and 5.
        if (!isDemo)
        {
           
            SteamManager.Instance.GetAchievement(3);
        }
        if (currentDifficulty >= 2 && !isDemo)
        {
            SteamManager.Instance.GetAchievement(4);
        }
        if (currentDifficulty >= 3 && !isDemo)
        {
            SteamManager.Instance.GetAchievement(5);
        }
        
    }
}
