/*
 * Runs the first level's scripted flow on top of LevelManagerBase. Start shows the first mission
 * text and the level map, and the intro either plays through StartCutscene or is skipped through
 * NoStartCutscene; both paths end with the player's animator destroyed and normal control in
 * place. The intro takes control away, spawns a teleport effect and plays a spoken exchange, then
 * hands control back while the rest of the dialogue continues. LevelTriggerEntered turns numbered
 * LevelTrigger entries into waves, music moods, secrets, checkpoints and the level end. Every
 * player-facing string is English when Localization.language equals "English" and Russian for any
 * other value.
 */
using UnityEngine;
using System.Collections;

public class Level1Manager : LevelManagerBase
{
    /// <summary>
    /// These three player components are switched off together for the start of the intro and back
    /// on together, so the player cannot move, look or send input while playerAnimator is enabled.
    /// </summary>
    public vp_FPController playerController;
    public vp_FPCamera playerCameraScript;
    public vp_FPInput playerInput;
    public Animator playerAnimator;
    /// <summary>
    /// Prefab spawned once by the intro at a fixed world position, rotated -90 degrees about X.
    /// </summary>
    public GameObject teleportEfect;
    /// <summary>
    /// Enemies told to aggro all at once when trigger 1 fires, before wave 1 starts; a null element
    /// would throw inside that loop.
    /// </summary>
    public BaseEnemy[] pack2Melees;
    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
        // Mission slot 0 and level map 0 are the ones this level uses; any language other than
        // English gets the Russian mission text.
        InterfaceController.instance.missionsGos[0].SetActive(true);
        InterfaceController.instance.missions[0].text = Localization.language == "English" ? "Find the way to the village." : "Найдите дорогу в деревню.";
        InterfaceController.instance.levelsMaps[0].SetActive(true);
    }

    public override void StartCutscene()
    {
        base.StartCutscene();
        // Runs as a coroutine so the timed waits in the routine do not stall the frame.
        StartCoroutine(StartCutsceneRoutine());
    }

    public override void NoStartCutscene()
    {
        // Used in place of the intro: the animator is disabled and destroyed straight away,
        // leaving the same state the intro leaves behind once it returns control, and the music
        // moves to Calm.
        playerAnimator.enabled = false;
        Destroy(playerAnimator);
        MusicManager.instance.ActivateMood(MusicMood.Calm, 1);
    }

    /// <summary>
    /// Control returns 5 seconds in (4 + 1) and the rest runs while the player moves. Each wait is
    /// a little longer than the duration given to AddVoiceMessage, for example a 4 second line then
    /// a 4.5 second wait, which leaves about half a second between lines. The last line starts
    /// about 90.7 seconds after the routine begins (5 + 8 + 4.5 + 9.5 + 3.5 + 11.5 + 2.5 + 30.5 + 2
    /// + 9.5 + 4.2).
    /// </summary>
    IEnumerator StartCutsceneRoutine()
    {
        playerController.enabled = false;
        playerCameraScript.enabled = false;
        playerInput.enabled = false;
        // Disabling this component stops its Update calls but not this coroutine, which Unity
        // keeps running as long as the GameObject stays active.
        this.enabled = false;
        playerAnimator.enabled = true;
        Instantiate(teleportEfect, new Vector3(.7f, -9.75f, 3.6f), Quaternion.Euler(-90,0,0));
        // Panel 0 is hidden while control is taken away and shown again once control returns.
        InterfaceController.instance.panels[0].gameObject.SetActive(false);
        yield return new WaitForSeconds(4);
        if (Localization.language == "English")
        {
            InterfaceController.instance.AddVoiceMessage("Get up, Void Walker. We met at last.", 7, true);
            AddStoryDialogue(0);
        }
        else
        {
            InterfaceController.instance.AddVoiceMessage("Встань, Ходящий в пустоте. Наконец мы встретились", 7, true);
            AddStoryDialogue(0);
        }
        
        yield return new WaitForSeconds(1);
        // Control comes back before the animator is destroyed, so after this point playerAnimator
        // refers to a destroyed object and cannot be re-enabled.
        this.enabled = true;
        playerController.enabled = true;
        playerCameraScript.enabled = true;
        playerInput.enabled = true;
        playerAnimator.enabled = false;
        Destroy(playerAnimator);
        InterfaceController.instance.panels[0].gameObject.SetActive(true);
        // From here the third argument to AddVoiceMessage alternates between false and true line
        // by line, and AddStoryDialogue receives indices 1 through 10 in step with the lines.
        yield return new WaitForSeconds(8);
        if (Localization.language == "English")
        {
            InterfaceController.instance.AddVoiceMessage("What the hell? Is that a green skull in my head, talking to me right now? ", 4, false);
            AddStoryDialogue(1);
            yield return new WaitForSeconds(4.5f);
            InterfaceController.instance.AddVoiceMessage("Well... yes. You can call me The Hermit. I have a task for you.", 9, true);
            AddStoryDialogue(2);
            yield return new WaitForSeconds(9.5f);
            InterfaceController.instance.AddVoiceMessage("How did you just call me? A Void Walker? ", 3, false);
            AddStoryDialogue(3);
            yield return new WaitForSeconds(3.5f);
            InterfaceController.instance.AddVoiceMessage("You are a weapon of justice now. There is an ancient power inside of you. Can you feel it?", 11, true);
            AddStoryDialogue(4);
            yield return new WaitForSeconds(11.5f);
            InterfaceController.instance.AddVoiceMessage("Yeah...  My ass is itching a little. ", 2, false);
            AddStoryDialogue(5);
            yield return new WaitForSeconds(2.5f);
            InterfaceController.instance.AddVoiceMessage("This counts I guess... There are an ancient beings, somewhere in the universe, who are corrupting and destroying innocent lifeforms for their own benefits. I believe you already met them at your home planet. I call them The Putrid ones. We need to find and destroy them.", 30, true);
            AddStoryDialogue(6);
            yield return new WaitForSeconds(30.5f);
            InterfaceController.instance.AddVoiceMessage("Will I get to shoot motherfuckers?", 1.5f, false);
            AddStoryDialogue(7);
            yield return new WaitForSeconds(2f);
            InterfaceController.instance.AddVoiceMessage("Ughm... Yes. You'll get to shoot motherfuckers.", 9, true);
            AddStoryDialogue(8);
            yield return new WaitForSeconds(9.5f);
            InterfaceController.instance.AddVoiceMessage("Alright. You could've just said that, dumbass. I'm in. ", 3.6f, false);
            AddStoryDialogue(9, isLast: true);
            yield return new WaitForSeconds(4.2f);
            InterfaceController.instance.AddVoiceMessage("First stop for us is this planet. Tribes, who live here are serve The Putrid for their power. They have a village and the temple somewhere here in the mountains. Find it.", 18, true);
            AddStoryDialogue(10);
        }
        else
        {
            InterfaceController.instance.AddVoiceMessage("Что за хрень? Это что, зеленый череп у меня в голове, разговаривает со мной? ", 4, false);
            AddStoryDialogue(1);
            yield return new WaitForSeconds(4.5f);
            InterfaceController.instance.AddVoiceMessage("Ну... да. Ты можешь называть меня Отшельник. У меня задание для тебя.", 9, true);
            AddStoryDialogue(2);
            yield return new WaitForSeconds(9.5f);
            InterfaceController.instance.AddVoiceMessage("Как ты меня назвал? Ходящий в пустоте? ", 3, false);
            AddStoryDialogue(3);
            yield return new WaitForSeconds(3.5f);
            InterfaceController.instance.AddVoiceMessage("Ты теперь оружие справедливости. Внутри тебя есть древняя сила. Ты её чувствуешь?", 11, true);
            AddStoryDialogue(4);
            yield return new WaitForSeconds(11.5f);
            InterfaceController.instance.AddVoiceMessage("Да...  Жопа чешется немного. ", 2, false);
            AddStoryDialogue(5);
            yield return new WaitForSeconds(2.5f);
            InterfaceController.instance.AddVoiceMessage("Это пойдет, наверное... Где-то во вселенной есть древние существа, которые оскверняют и уничтожают невинные жизни ради собственной выгоды. Я думаю ты уже встречался с ними на своей планете. Я называю их Гнилые. Нам нужно найти и уничтожить их.", 30, true);
            AddStoryDialogue(6);
            yield return new WaitForSeconds(30.5f);
            InterfaceController.instance.AddVoiceMessage("А я буду отстреливать уродов всяких?", 1.5f, false);
            AddStoryDialogue(7);
            yield return new WaitForSeconds(2f);
            InterfaceController.instance.AddVoiceMessage("Эмм... Да. Ты будешь отстреливать уродов всяких.", 9, true);
            AddStoryDialogue(8);
            yield return new WaitForSeconds(9.5f);
            InterfaceController.instance.AddVoiceMessage("Ладно. Мог бы так сразу сказать, баран. Я в деле. ", 3.6f, false);
            AddStoryDialogue(9, isLast: true);
            yield return new WaitForSeconds(4.2f);
            InterfaceController.instance.AddVoiceMessage("Первая остановка для нас это планета. Племена,живущие здесь, поклоняются Гнилым ради их силы. У них в горах деревня и храм, найди их.", 18, true);
            AddStoryDialogue(10);
        }
    }

    public override void Update()
    {
        base.Update();
    }

    public override void LevelTriggerEntered(LevelTrigger trigger)
    {
        // The trigger's GameObject is switched off before the switch runs, so a trigger number
        // with no matching case is simply deactivated and nothing else happens.
        trigger.gameObject.SetActive(false);
        switch (trigger.number)
        {
            case 0:
                StartCoroutine(Wave(0));
                MusicManager.instance.ActivateMood(MusicMood.Tension, 1);
                break;
            case 1:
                // The whole pack is told to aggro before wave 1 starts, and the music goes
                // straight to Battle instead of Tension.
                foreach (var item in pack2Melees)
                {
                    item.OnAggro();
                }
                StartCoroutine(Wave(1));
                MusicManager.instance.ActivateMood(MusicMood.Battle, 1);
                break;
            case 2:
                StartCoroutine(Wave(2));
              
                break;

            case 3:
               
                // Secret triggers 3, 4, 5 and 9 award achievements 15, 16, 17 and 18 and show a
                // green message for 2 seconds. Case 9 comes after case 5 in the text, but the
                // order of cases in a switch does not change which one runs.
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
                SteamManager.Instance.GetAchievement(15);
                break;
            case 4:
                SteamManager.Instance.GetAchievement(16);
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
                break;
            case 5:
                SteamManager.Instance.GetAchievement(17);
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
                break;
            case 9:
                SteamManager.Instance.GetAchievement(18);
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
                break;
            case 6:
                // Triggers 6 and 7 save checkpoints 1 and 2 and show a white message for 2
                // seconds.
                SaveCheckpoint(1);
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
                break;
            case 7:
                SaveCheckpoint(2);
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
                break;
            case 8:
                EndLevelTrigger();
                break;
            case 10:
                // The embedded newline splits this 8 second hint across two lines on screen.
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Press jump button in mid-air to perform double jump \n and exit the temple." : "Нажмите прыжок в воздухе, чтобы сделать двойной\n прыжок и выбраться из храма", Color.white, 8f);
                break;
            case 11:
                EnergyTutorial();
                break;
            case 12:
                MusicManager.instance.ActivateMood(MusicMood.Calm, 1);
                break;
        }
    }

    /// <summary>
    /// These wave-end methods are public and are not called inside this class. The first returns
    /// the music to Calm, the second to Tension and awards achievement 48, and the third only
    /// awards achievement 49.
    /// </summary>
    public void EndWave1()
    {
        MusicManager.instance.ActivateMood(MusicMood.Calm, 1);
    }

    public void EndWave2()
    {
        MusicManager.instance.ActivateMood(MusicMood.Tension, 1);
        SteamManager.Instance.GetAchievement(48);
    }

    public void EndWave3()
    {
        
        SteamManager.Instance.GetAchievement(49);
    }

    public override void EnemyDied(BaseEnemy en)
    {
        base.EnemyDied(en);
    }

    public void EnergyTutorial()
    {
    }

    public override  void EndLevelTrigger()
    {
        base.EndLevelTrigger();
        SteamManager.Instance.GetAchievement(0);
        // The difficulty checks add up: at currentDifficulty 3 both tests pass and achievements 0,
        // 1 and 2 are awarded; at 2 the awards are 0 and 1; at 1 or below only 0 is awarded.
        if (currentDifficulty >= 2)
        {
            SteamManager.Instance.GetAchievement(1);
        }
        if (currentDifficulty >= 3)
        {
            SteamManager.Instance.GetAchievement(2);
        }
    }
}
