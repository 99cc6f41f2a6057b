/*
 * Runs level 9 as a scripted sequence: five guardian kills drive a defender-spawning loop and a
 * thickening fog, then a boss intro, the boss death and the exit. LevelTriggerEntered is the hub.
 * Triggers 0–4 record guardians in guardiansDestroyed and raise spawnkoeff, which sleepKillsScene
 * reads for its spawn interval and the fog code reads for colour and density. The loop's handle is
 * kept in atack so the fifth guardian can stop it; EnemyDied then drains defendersList and calls
 * WaitAfterDef once the list is empty and the loop has stopped. Trigger 5 saves a checkpoint and
 * starts the boss intro, BossDied enables the exit portal, and trigger 6 fades out and loads the
 * next scene.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.AI;

public class Level9Manager : LevelManagerBase
{
    /// <summary>
    /// Indexed by guardian trigger number 0–4, so this array and ObjectsToActivate each need at
    /// least five entries.
    /// </summary>
    public GameObject[] ObjectsToDeactivate;
    public GameObject[] ObjectsToActivate;
    /// <summary>
    /// Handle of the running sleepKillsScene coroutine, kept so the last guardian can stop that
    /// exact instance.
    /// </summary>
    Coroutine atack;
    /// <summary>
    /// True while the spawn loop should keep running. Its while condition and the end-of-wave
    /// checks in EnemyDied both read it.
    /// </summary>
    bool sleepDefendersActive = false;
    public GameObject[] defenders;
    public Transform[] fightPositionsD;
    /// <summary>
    /// Number of guardians killed so far, 0 to 5. Example: after two kills the loop waits 2 - 2*0.4
    /// = 1.2 s between spawns, and the fog moves toward fogColors[2] at density 0.024. Only indices
    /// 1 to 4 reach fogColors, so that array needs at least five colours.
    /// </summary>
    int spawnkoeff = 0;
    public Color[] fogColors;
    public Color defaultFogColor;
    public GameObject finalBossGo;
    public GameObject endPortal;
    public GameObject enddeathTrigger;
    /// <summary>
    /// One flag per guardian trigger 0–4. The wave ends only when all five flags are set, whatever
    /// order the guardians die in.
    /// </summary>
    bool[] guardiansDestroyed = new bool[5];
    /// <summary>
    /// Defenders spawned by the loop that are still alive. When it is empty after the last guardian,
    /// the fog resets and the closing line plays.
    /// </summary>
    List<BaseEnemy> defendersList = new List<BaseEnemy>();

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
		// Starts the level in the calm music mood. BossActivation switches it to battle later.
		MusicManager.instance.ActivateMood(MusicMood.Calm,9);
    }

    #region scenes
    //starting cutscene
    public override void StartCutscene()
    {
        base.StartCutscene();
        StartCoroutine(StartCutsceneRoutine());
    }

    IEnumerator StartCutsceneRoutine()
    {
        // After half a second, the player is switched to weapon slot 5.
        yield return new WaitForSeconds(0.5f);
        //changing weapon after cutscene
        PlayerScript.instance.m_Player.SetWeapon.TryStart(5);

        yield return new WaitForSeconds(1.5f);
		// Each wait is half a second to one and a half seconds longer than the duration passed
		// with the message before it, so the next line starts after the previous one ends. Any
		// language other than English gets the Russian lines.
		if(Localization.language == "English")
		{
			InterfaceController.instance.AddVoiceMessage("All of the Putrid are sleeping here right now. We can kill them very easily. They will try to send their minions after you attack them, but it won't be a huge problem.", 16, true);
			AddStoryDialogue(0);
			yield return new WaitForSeconds(17.5f);
			InterfaceController.instance.AddVoiceMessage("Killing them in their sleep? Now that's a shitty thing to do even for you.", 4, false);
			AddStoryDialogue(1);
			yield return new WaitForSeconds(4.5f);
			InterfaceController.instance.AddVoiceMessage("Do it.", 2, true);
			AddStoryDialogue(2);
		}
		else
		{
			InterfaceController.instance.AddVoiceMessage("Все Гнилые сейчас спят здесь. Мы можем убить их очень просто. Они попробуют послать своих минионов против тебя, но это не будет большой проблемой.", 16, true);
			AddStoryDialogue(0);
			yield return new WaitForSeconds(17.5f);
			InterfaceController.instance.AddVoiceMessage("Убить их во сне? Это реально дерьмовый поступок даже для тебя.", 4, false);
			AddStoryDialogue(1);
			yield return new WaitForSeconds(4.5f);
			InterfaceController.instance.AddVoiceMessage("Просто сделай это.", 2, true);
			AddStoryDialogue(2);
		}
    }

    public override void NoStartCutscene()
    {
        base.NoStartCutscene();
        // Used when the opening cutscene is skipped. If allGos[5] is inactive, only the shortened
        // boss intro runs.
        if (!allGos[5].activeSelf)
        {
            StartCoroutine(BossActivationShort());
        }
    }
    #endregion

    #region triggers
    public override void LevelTriggerEntered(LevelTrigger trigger)
    {
        base.LevelTriggerEntered(trigger);
        // Hides the trigger as soon as it fires, so each guardian or event is handled once.
        trigger.gameObject.SetActive(false);

        switch (trigger.number)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
                spawnkoeff++;
                guardiansDestroyed[trigger.number] = true;
                // The first guardian kill, whichever one it is, starts the spawn loop. It also
                // sets the fog straight to fogColors[1] at density 0.01 and turns on allGos[8].
                if (!sleepDefendersActive)
                {
                    sleepDefendersActive = true;
                    atack = StartCoroutine(sleepKillsScene());
                    RenderSettings.fogColor = fogColors[spawnkoeff];
                    RenderSettings.fogDensity = 0.01f * spawnkoeff;
                    allGos[8].SetActive(true);
                }
                else
                {
                    bool end = true;
                    for (int i = 0; i < guardiansDestroyed.Length; i++)
                    {
                        if (!guardiansDestroyed[i])
                        {
                            end = false;
                            break;
                        }
                    }
                    // All five guardians are down.
                    if (end)
                    {
                        // Stopping the loop here ends spawning. Defenders already spawned stay in
                        // defendersList until they die; the last of them ends the fight, or this
                        // kill does when none is left.
                        StopCoroutine(atack);
                        sleepDefendersActive = false;
                        spawnkoeff = 0;
                        if (defendersList.Count == 0)
                        {
                            StartCoroutine(WaitAfterDef());
                        }
                    }
                    else
                    {
                        // Later guardians that are not the last one blend the fog toward the new
                        // level over about 100 frames, instead of jumping.
                        StartCoroutine(MoveFog(0.012f * spawnkoeff, fogColors[spawnkoeff]));
                    }
                }
                ObjectsToActivate[trigger.number].SetActive(true);
                ObjectsToDeactivate[trigger.number].SetActive(false);
                break;


            case 5://boss
                allGos[7].SetActive(true);
                StartCoroutine(BossActivation());
                // Reaching the boss area shows a checkpoint banner for two seconds and saves
                // checkpoint 1.
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
                SaveCheckpoint(1);
                break;

            case 6:
                // Trigger 6 ends the level through the same path as EndLevelTrigger.
                EndLevelTrigger();
                break;
        }
    }

    IEnumerator MoveFog(float density, Color col)
    {
        // Each frame closes 10% of the remaining gap, so after 100 frames the fog is practically
        // at the target. Two runs started close together both write the fog every frame.
        for (int i = 0; i < 100; i++)
        {
            yield return new WaitForEndOfFrame();
            RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, col, 0.1f);
            RenderSettings.fogDensity = Mathf.Lerp(RenderSettings.fogDensity, density, 0.1f);
        }
    }
    #endregion

    public IEnumerator sleepKillsScene()
    {
        while (sleepDefendersActive)
        {
            // The interval shrinks from 1.6 s after one kill to 0.4 s after four. The loop waits
            // before its first spawn.
            yield return new WaitForSeconds(2f - (spawnkoeff * 0.4f));
            // At 50 live defenders the loop skips spawning but keeps waiting, so spawning resumes
            // as soon as some die.
            if (defendersList.Count >= 50)
                continue;

            // Spawn point is a random spot within 3 units of the player on X and Z. It is then
            // moved to the nearest NavMesh point within 20 units, in any area.
            Vector3 rndPos = PlayerScript.instance.tr.position + new Vector3(Random.Range(-3f, 3f), 0, Random.Range(-3f, 3f));

            NavMeshHit hit;
            NavMesh.SamplePosition(rndPos, out hit, 20, -1);
            rndPos = hit.position;

            Instantiate(spawnEffect, rndPos, Quaternion.identity);
            // The spawn effect plays for 1.5 s before the defender appears at the same spot.
            yield return new WaitForSeconds(1.5f);
            GameObject go = Instantiate(defenders[Random.Range(0, defenders.Length)], rndPos, Quaternion.identity);
            BaseEnemy en = go.GetComponent<BaseEnemy>();

            en.SpawnDelay();//spawning effect

            // Registering the defender here is what makes its death count toward ending the wave
            // in EnemyDied.
            defendersList.Add(en);
            en.OnAggro();
            ShooterSoldierAi soldierAi = go.GetComponent<ShooterSoldierAi>();
            // Shooter soldiers and rocket flyers are given this level's fight positions; other
            // enemy types are left alone.
            if (soldierAi)
                soldierAi.fightPositions = fightPositionsD;
            ShooterRocketFlyer flyerAi = go.GetComponent<ShooterRocketFlyer>();
            if (flyerAi)
                flyerAi.fightPositions = fightPositionsD;
        }
    }
    public override void EnemyDied(BaseEnemy en)
    {
        // Base drop chance in percent. Example: dropKoefficent 1 and magicKoefficent 0 give 18.
        float chanceDrop = 18 * en.dropKoefficent + 12 * magicKoefficent;
        int count = 1;
        List<int> ids = new List<int>();
        for (int i = 0; i < PlayerScript.instance.weapons.Length; i++)
        {
            // Each owned weapon below half ammo goes into ids once, a second time below 30% (+12
            // chance), and a third time below 10% (+30 chance). Emptier weapons are therefore more
            // likely to be picked. Example: one weapon at 5% ammo turns 18 into 60, with three
            // entries in ids.
            if (PlayerScript.instance.weapons[i].have)
            {
                float procents = (float)PlayerScript.instance.weapons[i].ammoTotal / (float)PlayerScript.instance.weapons[i].maxAmmo;
                if (procents < 0.5f)
                {
                    ids.Add(i);
                    if (procents < 0.3f)
                    {
                        ids.Add(i);
                        chanceDrop += 12;
                    }
                    if (procents < 0.1f)
                    {
                        ids.Add(i);
                        chanceDrop += 30;
                        // Random.Range with int bounds excludes the upper bound, so this gives one
                        // or two drops. The last weapon under 10% sets the value.
                        count = Random.Range(1, 3);
                    }
                }
            }
        }

        // Nothing drops when no owned weapon is below half ammo, however high the chance is.
        if ((Random.Range(0f, 100f) < chanceDrop) && ids.Count>0)
        {
            for (int i = 0; i < count; i++)
            {
                Vector3 dropPos = en.tr.position + new Vector3(Random.Range(-1f, 1f), 0.5f, Random.Range(-1f, 1f));
                // Each drop spawns one unit above the enemy. DropAnimation then moves it to its
                // own random spot near the enemy.
                GameObject drop = Instantiate(ammoDrop[ids[Random.Range(0, ids.Count)]], en.tr.position + new Vector3(0f, 1f, 0f), Quaternion.identity);
                StartCoroutine(DropAnimation(drop.transform, dropPos));
            }
        }
        // Only enemies from the spawn loop count toward clearing the defender wave, which ends
        // once the loop has stopped after the last guardian.
        if (defendersList.Contains(en))
        {
            defendersList.Remove(en);
            // This is the usual way the wave ends: the last spawned defender dies after the fifth
            // guardian has stopped the loop.
            if (defendersList.Count == 0 && !sleepDefendersActive)
            {
                StartCoroutine(WaitAfterDef());
            }
        }
    }

    // The defence is over: the fog clears at once and the closing line follows.
    IEnumerator WaitAfterDef()
    {
        RenderSettings.fogColor = defaultFogColor;
        RenderSettings.fogDensity = 0.01f;
        // Turns off allGos[6] when the defence ends.
        allGos[6].SetActive(false);

		if(Localization.language == "English")
		{
			// The closing line starts 1.5 s after the fog resets.
			yield return new WaitForSeconds(1.5f);
			InterfaceController.instance.AddVoiceMessage("It's over now. Now go to the next hall and receive your reward.", 8, true);
			AddStoryDialogue(3);
		}
		else
		{
			yield return new WaitForSeconds(1.5f);
			InterfaceController.instance.AddVoiceMessage("Всё кончено. Теперь пройди в следующий зал и получи свою награду.", 8, true);
			AddStoryDialogue(3);
		}
    }

    IEnumerator BossActivation()
    {
        // The full boss intro. The boss object becomes active about 40 s in (16.5 + 17.5 + 3.8 +
        // 2.5), and the music turns to battle 8.5 s after that.
        if(Localization.language == "English")
        {
            yield return new WaitForSeconds(0f);
            InterfaceController.instance.AddVoiceMessage("You were useful to me, Void walker, but not anymore. You see, I was one of them a long time ago, but I was betrayed and thrown away.", 15, true);
			AddStoryDialogue(4);
            yield return new WaitForSeconds(16.5f);
            InterfaceController.instance.AddVoiceMessage("Now I have all their power at my disposal, and I won't tolerate your stupidity anymore. You served your purpose and now you will die.", 16.5f, true);
			AddStoryDialogue(5);
            yield return new WaitForSeconds(17.5f);
            InterfaceController.instance.AddVoiceMessage("Yeah, I figured shit like this will happen right from the start.", 3, false);
			AddStoryDialogue(6);
            yield return new WaitForSeconds(3.8f);
            InterfaceController.instance.AddVoiceMessage("But how?", 2, true);
			AddStoryDialogue(7);
            yield return new WaitForSeconds(2.5f);
            InterfaceController.instance.AddVoiceMessage("Hey idiot, you are a burning green skull in my head. Of course you are evil. Now I will kick your ass and go home.", 7.5f, false);
			AddStoryDialogue(8);
            finalBossGo.SetActive(true);
            yield return new WaitForSeconds(8.5f);
			MusicManager.instance.ActivateMood(MusicMood.Battle,9);
            InterfaceController.instance.AddVoiceMessage("Well. Let's see you try.", 3.5f, true);
            AddStoryDialogue(9);
            yield return new WaitForSeconds(3.5f);
        }
        else
        {
            yield return new WaitForSeconds(0f);
            InterfaceController.instance.AddVoiceMessage("Ты был полезен для меня, Ходящий в Пустоте, но теперь нет. Видишь ли, я был одним из них очень давно, но я был предан и игнан.", 15, true);
			AddStoryDialogue(4);
            yield return new WaitForSeconds(16.5f);
            InterfaceController.instance.AddVoiceMessage("Теперь у меня есть вся их сила,и я больше не буду терпеть твою тупость. Ты сделал то что должен был и теперь ты умрешь.", 16.5f, true);
			AddStoryDialogue(5);
            yield return new WaitForSeconds(17.5f);
            InterfaceController.instance.AddVoiceMessage("Мда, я понял что подобное дерьмо случится с самого начала.", 3, false);
			AddStoryDialogue(6);
            yield return new WaitForSeconds(3.8f);
            InterfaceController.instance.AddVoiceMessage("Но как?", 2, true);
			AddStoryDialogue(7);
            yield return new WaitForSeconds(2.5f);
            InterfaceController.instance.AddVoiceMessage("Эй идиот, ты зеленый череп у меня в голове. Естественно ты злодей. Теперь я тебя отмудохаю и двину домой.", 7.5f, false);
			AddStoryDialogue(8);
			finalBossGo.SetActive(true);
			yield return new WaitForSeconds(8.5f);
			MusicManager.instance.ActivateMood(MusicMood.Battle,9);
			InterfaceController.instance.AddVoiceMessage("Ну. посмотрим как у тебя удастся.", 3.5f, true);
            AddStoryDialogue(9);
			yield return new WaitForSeconds(3.5f);
        }
    }
    /// <summary>
    /// Plays only the last two lines of BossActivation. The boss appears with the first of them and
    /// battle music starts 8.5 s later.
    /// </summary>
    IEnumerator BossActivationShort()
    {
		if(Localization.language == "English")
		{
			InterfaceController.instance.AddVoiceMessage("Hey idiot, you are a burning green skull in my head. Of course you are evil. Now I will kick your ass and go home.", 7.5f, false);
			AddStoryDialogue(8);
			finalBossGo.SetActive(true);
			yield return new WaitForSeconds(8.5f);
			MusicManager.instance.ActivateMood(MusicMood.Battle,9);
			InterfaceController.instance.AddVoiceMessage("Well. Let's see you try.", 3.5f, true);
			AddStoryDialogue(9);
			yield return new WaitForSeconds(3.5f);
		}
		else
		{
			InterfaceController.instance.AddVoiceMessage("Эй идиот, ты зеленый череп у меня в голове. Естественно ты злодей. Теперь я тебя отмудохаю и двину домой.", 7.5f, false);
			AddStoryDialogue(8);
			finalBossGo.SetActive(true);
			yield return new WaitForSeconds(8.5f);
			MusicManager.instance.ActivateMood(MusicMood.Battle,9);
			InterfaceController.instance.AddVoiceMessage("Ну. посмотрим как у тебя это получится.", 3.5f, true);
			AddStoryDialogue(9);
			yield return new WaitForSeconds(3.5f);
		}
    }
    public void BossDied()
    {
        if(Localization.language == "English")
        {
            InterfaceController.instance.AddVoiceMessage("You were always lame.", 2, false);
			AddStoryDialogue(10);
        }
        else
        {
            InterfaceController.instance.AddVoiceMessage("Ты всегда был унылым.", 2, false);
			AddStoryDialogue(10);
        }
        // Boss death enables the exit portal and disables enddeathTrigger.
        endPortal.SetActive(true);
        enddeathTrigger.SetActive(false);
		// Achievement 134 is always granted. 135 is added at difficulty 2 and above, and 136 at 3
		// and above, so difficulty 3 grants all three.
		SteamManager.Instance.GetAchievement(134);
		if(currentDifficulty >= 2)
		{
			SteamManager.Instance.GetAchievement(135);
		}
		if(currentDifficulty >= 3)
		{
		    SteamManager.Instance.GetAchievement(136);
		}
    }

    public override void EndLevelTrigger()
    {
        StartCoroutine(ending());
    }

    IEnumerator ending()
    {
        InterfaceController.instance.blackScreen.PlayReverse();
        // Player input is turned off and the level is marked ended before the two-second fade, so
        // the player can't act during the transition.
        PlayerScript.instance.gameObject.GetComponent<vp_FPInput>().enabled = false;
        InterfaceController.instance.levelEnded = true;
        yield return new WaitForSeconds(2);
        // Loads scene index 10 by build order, not by name.
        Application.LoadLevel(10);
    }
}
