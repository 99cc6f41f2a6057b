/*
 * Runs a level. It tracks wave and static enemies, spawns pickups when an enemy dies, scores the
 * level when it ends, and saves or restores a checkpoint as one text string. Wave coroutines spawn
 * enemies into each wave's currentEnemies list. EnemyDied removes them, advances sub-waves and
 * calls FinishWave when a wave runs out. GetState writes the level and player into twelve
 * ';'-separated fields that SetState reads back by position, so the two must change together. The
 * static instance set in Awake is what the static save methods rely on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelManagerBase : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and read by GetState, SetState and SetPlayerState, so those static methods need
    /// a live level manager in the scene.
    /// </summary>
    public static LevelManagerBase instance;

    /// <summary>
    /// Each Wave holds spawn budgets per sub-wave (subWaves), the enemies to spawn, spawn and fight
    /// positions, and the list of its living spawned enemies; both the Wave coroutine and EnemyDied
    /// change these entries at runtime.
    /// </summary>
    public Wave[] wavesDatabase;
    /// <summary>
    /// A secret counts as found when its object is inactive: EndingLevel counts the inactive ones,
    /// GetState writes "1" for active ones and SetState keeps a secret active only when it reads
    /// "1".
    /// </summary>
    public GameObject[] secrets;
    /// <summary>
    /// Placed enemies. An entry that is null or isDead counts as killed at level end and is saved
    /// as "0", which makes SetState destroy it on load.
    /// </summary>
    public BaseEnemy[] stageEnemies;

    public int currentEnergyCores = 0;
    public int currentEnergy;
    public bool[] currentRunesOpen;
    public int currentRunePicked = 0;
    public int bonusShower = 0;
    /// <summary>
    /// Every entry is saved as one of three states, "2" active, "1" inactive or "0" destroyed, and
    /// restored by index, so the array order must stay the same between saving and loading.
    /// </summary>
    public GameObject[] allGos;

    /// <summary>
    /// Indexed by checkpoint number; SetState moves the player to the entry whose index was saved
    /// and takes the yaw from its local rotation.
    /// </summary>
    public Transform[] checkpointPositions;
    public Transform returnPosition;

    public float currentRuneCharge = 100;
    public int currentDifficulty = 1;
    public int newDifficulty;
    public GameObject endLevelTrigger;

    public AudioSource levelSoundsSource;
    public AudioSource voiceSource;
    public AudioClip[] levelSounds;
    public AudioClip[] dialogue;

    public bool isDemo;

    /// <summary>
    /// Set to 1 + 0.2 per level of the fifth stats upgrade when a save is loaded, e.g. 3 levels
    /// give 1.6; it raises the energy, health and ammo drop chances in EnemyDied.
    /// </summary>
    public float magicKoefficent = 1;

    public GameObject energyDrop;
    public GameObject healthDrop;
    public GameObject[] ammoDrop;

    /// <summary>
    /// Time of the last enemy death that went through the drop logic; deaths closer than 0.05 s to
    /// it count as simultaneous.
    /// </summary>
    float lastEnemyDeath;
    /// <summary>
    /// Number of deaths in a row that each came within 0.05 s of the one before.
    /// </summary>
    int simultaneosDied;

    /// <summary>
    /// Earliest time another kill one-liner may play; pushed 10 to 15 s ahead each time one plays.
    /// </summary>
    public float lastoneliner;

    public GameObject spawnEffect;
    float lastSubSpawn;   

    /// <summary>
    /// True while a story dialogue clip plays; it blocks new dialogue and kill one-liners.
    /// </summary>
    public bool isTalking;

    /// <summary>
    /// Registers this manager as the shared instance, then starts the coroutine that makes sure the
    /// player script ends up enabled.
    /// </summary>
    virtual public void Awake()
    {
        instance = this;
        StartCoroutine(AfterAwakeCheck());
    }

    IEnumerator AfterAwakeCheck()
    {
        // Needs a scene object named exactly "Player" that carries a PlayerScript; the lookup
        // happens before the first wait.
        PlayerScript pl = GameObject.Find("Player").GetComponent<PlayerScript>();

        yield return new WaitForSeconds(0.05f);

        // Re-enables the player script every 0.1 s for as long as it is found disabled. Each pass
        // also reclaims instance and caches the transform in tr, which SetState later uses to
        // place the player.
        while (!pl.enabled)
        {
            yield return new WaitForSeconds(0.1f);

            pl.enabled = true;

            if (!instance)
            {
                instance = this;
            }

            pl.tr = pl.transform;
        }
    }
     
    /// <summary>
    /// Shows the black screen at once and starts its forward animation one second later in
    /// BlackDelay.
    /// </summary>
    virtual public void Start()
    {
        InterfaceController.instance.blackScreen.gameObject.SetActive(true);
        StartCoroutine(BlackDelay());
    }

    IEnumerator BlackDelay()
    {
        yield return new WaitForSeconds(1f);
        InterfaceController.instance.blackScreen.PlayForward();
    }

    /// <summary>
    /// Empty in this class; a derived level manager can override these hooks, and SetState ends by
    /// calling NoStartCutscene.
    /// </summary>
    virtual public void StartCutscene()
    {

    }

    virtual public void NoStartCutscene()
    {

    }

    virtual public void Update()
    {
    }

    /// <summary>
    /// Empty in this class; a derived manager can override it to react when the player enters a
    /// level trigger.
    /// </summary>
    virtual public void LevelTriggerEntered(LevelTrigger trigger)
    {
    }

    virtual public void EndLevelTrigger()
    {
        // The levelEnded flag blocks a second ending once the scoring coroutine has finished.
        if (InterfaceController.instance.levelEnded)
        {
            return;
        }

        StartCoroutine(EndingLevel());
    }

    /// <summary>
    /// Plays the end screen, counts kills and secrets, and grants achievements when every enemy or
    /// every secret is accounted for. It then fills the result labels, and after a one second fade
    /// disables player input and marks the level ended.
    /// </summary>
    IEnumerator EndingLevel()
    {
        InterfaceController.instance.endScreen.PlayForward();
        
        int enemiesKilled = 0;

        // A destroyed enemy (null reference) counts as killed, just like one flagged isDead.
        for (int u = 0; u < stageEnemies.Length; u++)
        {
            if (!stageEnemies[u] || stageEnemies[u].isDead)
            {
                enemiesKilled++;
            }
        }

        int waveEnemies = stageEnemies.Length;

        // Each wave's enemy count is added to both totals, so wave enemies always count as killed
        // and only static enemies can make the totals differ; with 10 static enemies of which 8
        // are killed and 12 wave enemies, the label shows 20/22.
        for (int u = 0; u < wavesDatabase.Length; u++)
        {
            enemiesKilled += wavesDatabase[u].enemies.Length;
            waveEnemies += wavesDatabase[u].enemies.Length;
        }

        // ALLENEMIES1 to ALLENEMIES4 are tied to scene build indexes 1–4. Later levels award nothing.
        if (waveEnemies == enemiesKilled)
        {
            switch (Application.loadedLevel)
            {
                case 1:
                    SteamManager.Instance.GetAchievement(43);
                    break;
                    
                case 2:
                    SteamManager.Instance.GetAchievement(44);
                    break;
                    
                case 3:
                    SteamManager.Instance.GetAchievement(45);
                    break;
                    
                case 4:
                    SteamManager.Instance.GetAchievement(46);
                    break;
                    
                case 5:
                    break;
                    
                case 6:
                    break;
                    
                case 7:
                    break;
                    
                case 8:
                    break;
            }
        }

        int secretsFound = 0;

        for (int u = 0; u < secrets.Length; u++)
        {
            if (!secrets[u].activeSelf)
            {
                secretsFound++;
            }
        }

        // With no secrets at all, 0 equals 0 and the secret achievement for the level is granted.
        if (secretsFound == secrets.Length)
        {
            switch (Application.loadedLevel)
            {
                case 1:
                    SteamManager.Instance.GetAchievement(38);
                    break;
                    
                case 2:
                    SteamManager.Instance.GetAchievement(39);
                    break;
                    
                case 3:
                    SteamManager.Instance.GetAchievement(40);
                    break;
                    
                case 4:
                    SteamManager.Instance.GetAchievement(41);
                    break;
                    
                case 5:
                    break;
                    
                case 6:
                    break;
                    
                case 7:
                    break;
                    
                case 8:
                    break;
            }
        }

        // Shown as found over total, e.g. "3/5".
        InterfaceController.instance.secretsFoundLabel.text = secretsFound + "/" + secrets.Length;
        InterfaceController.instance.enemiesKilledLabel.text = enemiesKilled + "/" + waveEnemies;

        InterfaceController.instance.blackScreen.PlayReverse();
        yield return new WaitForSeconds(1f);

        // Input is disabled only after the one second wait that follows the fade starting.
        PlayerScript.instance.gameObject.GetComponent<vp_FPInput>().enabled = false;

        InterfaceController.instance.levelEnded = true;
    }

    /// <summary>
    /// Removes the dead enemy from its wave and advances the wave, then rolls energy, health and
    /// ammo drops and maybe a voice line. It returns early when the kill finishes a wave, so that
    /// kill spawns no drops and plays no line.
    /// </summary>
    virtual public void EnemyDied(BaseEnemy en)
    {
        for (int b = 0; b < wavesDatabase.Length; b++)
        {
            if (wavesDatabase[b].currentEnemies.Contains(en))
            {
                wavesDatabase[b].currentEnemies.Remove(en);

                // A sub-wave ends only when its spawn budget is used up and none of its spawned
                // enemies is alive; the Wave coroutine then moves on to the next budget.
                if (wavesDatabase[b].currentSubWave < wavesDatabase[b].subWaves.Length && wavesDatabase[b].subWaves[wavesDatabase[b].currentSubWave] == 0 && wavesDatabase[b].currentEnemies.Count == 0)
                {
                    wavesDatabase[b].currentSubWave++;

                    if (wavesDatabase[b].currentSubWave >= wavesDatabase[b].subWaves.Length)
                    {
                        FinishWave(b);
                        return;
                    }
                }
            }
        }

        // Enemies with a drop factor of 0 or less drop nothing, but can still trigger a voice line
        // below.
        if (en.dropKoefficent > 0)
        {
            int dropEnergyAmount = 1;

            // This rapid-kill test uses lastEnemyDeath from the previous kill, because that field
            // is updated only further down. With dropKoefficent 1 and magicKoefficent 1, the
            // chance of a second energy pickup is 30 + 20 = 50 %.
            if (en.headShotDeath || Time.time - lastEnemyDeath < 0.05f)
            {
                if (Random.Range(0f, 100f) < 30f * en.dropKoefficent + 20f * magicKoefficent)
                {
                    dropEnergyAmount = 2;
                }
            }

            // Gives a chance of one more energy pickup only once magic is upgraded:
            // magicKoefficent 1.6 gives 4 × 0.6 = 2.4 %.
            if (Random.Range(0f, 100) < 4 * (magicKoefficent - 1))
            {
                dropEnergyAmount++;
            }

            // A kill within 0.05 s of the previous one extends the streak and a slower kill resets
            // it to 0; the ammo bonus roll below reads this count.
            if (Time.time - lastEnemyDeath < 0.05f)
            {
                simultaneosDied++;

                if (simultaneosDied >= 3 && PlayerScript.instance.m_Player.CurrentWeaponID.Get() == 3)
                {
                }

                if(simultaneosDied >= 1 && PlayerScript.instance.m_Player.CurrentWeaponID.Get() == 2)
                {
                }
            }
            else
            {
                simultaneosDied = 0;
            }

            lastEnemyDeath = Time.time;

            // Each pickup spawns one unit above the enemy, and DropAnimation carries it to a
            // random point up to one unit away sideways and half a unit up.
            for (int i = 0; i < dropEnergyAmount; i++)
            {
                Vector3 randomSpawnPos = en.tr.position + new Vector3(Random.Range(-1f, 1f), 0.5f, Random.Range(-1f, 1f));
                GameObject go = Instantiate(energyDrop, en.tr.position + new Vector3(0f, 1f, 0f), Quaternion.identity) as GameObject;
                StartCoroutine(DropAnimation(go.transform, randomSpawnPos));
            }

            // The health chance rises as the player's health ratio falls, and each later test
            // overrides the earlier one. At ratio 0.5 both the 0.8 and the 0.6 tests pass, so with
            // both factors at 1 the chance is 30 + 6 = 36 %.
            float chance = 3f * en.dropKoefficent + 6f * magicKoefficent;
            int dropAmount = 1;

            if (PlayerScript.instance.m_Player.Health.Get() / PlayerScript.instance.m_Player.MaxHealth.Get() < 0.8f)
            {
                chance = 15f * en.dropKoefficent + 6f * magicKoefficent;
            }

            if (PlayerScript.instance.m_Player.Health.Get() / PlayerScript.instance.m_Player.MaxHealth.Get() < 0.6f)
            {
                chance = 30f * en.dropKoefficent + 6f * magicKoefficent;
            }

            if (PlayerScript.instance.m_Player.Health.Get() / PlayerScript.instance.m_Player.MaxHealth.Get() < 0.35f)
            {
                chance = 60f * en.dropKoefficent + 6f * magicKoefficent;
                dropAmount = 2;
            }

            // Below 15 % health a health drop is certain and gives 3 pickups, or 4 with a chance
            // of 10 % times the drop factor.
            if (PlayerScript.instance.m_Player.Health.Get() / PlayerScript.instance.m_Player.MaxHealth.Get() < 0.15f)
            {
                chance = 100f;
                dropAmount = 3 + (Random.Range(-0f, 100f) < 10f * en.dropKoefficent ? 1 : 0);
            }

            if (Random.Range(0f, 100f) < chance)
            {
                for (int i = 0; i < dropAmount; i++)
                {
                    Vector3 randomSpawnPos = en.tr.position + new Vector3(Random.Range(-1f, 1f), 0.5f, Random.Range(-1f, 1f));
                    GameObject go = Instantiate(healthDrop, en.tr.position + new Vector3(0f, 1f, 0f), Quaternion.identity) as GameObject;
                    StartCoroutine(DropAnimation(go.transform, randomSpawnPos));
                }
            }

            chance = 18f * en.dropKoefficent + 12f * magicKoefficent;

            dropAmount = 1;

            // Lists each owned weapon once when below half ammo, twice below 30 % and three times
            // below 10 %, so the random pick below favours the emptiest weapon. Each lower tier
            // also raises the chance: a weapon at 5 % with both factors at 1 gives 18 + 12 + 12 +
            // 30 = 72 %.
            List<int> availableWeps = new List<int>();

            for (int u = 0; u < PlayerScript.instance.weapons.Length; u++)
            {
                if (PlayerScript.instance.weapons[u].have)
                {
                    float perc = (float)PlayerScript.instance.weapons[u].ammoTotal / (float)PlayerScript.instance.weapons[u].maxAmmo;

                    if (perc < 0.5f)
                    {
                        availableWeps.Add(u);

                        if (perc < 0.3f)
                        {
                            availableWeps.Add(u);
                            chance += 12f;
                        }

                        if (perc < 0.1f)
                        {
                            availableWeps.Add(u);
                            chance += 30f;
                            // Integer Random.Range excludes its upper bound, so this gives 1 or 2;
                            // the last owned weapon below 10 % sets it.
                            dropAmount = Random.Range(1, 3);
                        }
                    }
                }
            }

            // lastEnemyDeath was already set to Time.time above, so the rapid-kill count set there
            // tells whether the previous death came within 0.05 s.
            if (en.headShotDeath || simultaneosDied > 0)
            {
                if (Random.Range(0f, 100f) < 5f * en.dropKoefficent + 15f * magicKoefficent)
                {
                    dropAmount++;
                }
            }

            // No ammo drops when every owned weapon is at least half full, even if the roll
            // passes.
            if (Random.Range(0f, 100f) < chance && availableWeps.Count > 0)
            {
                for (int i = 0; i < dropAmount; i++)
                {
                    Vector3 randomSpawnPos = en.tr.position + new Vector3(Random.Range(-1f, 1f), 0.5f, Random.Range(-1f, 1f));
                    // ammoDrop is indexed by weapon index, so its order must match
                    // PlayerScript.weapons.
                    GameObject go = Instantiate(ammoDrop[availableWeps[Random.Range(0, availableWeps.Count)]], en.tr.position + new Vector3(0f, 1f, 0f), Quaternion.identity) as GameObject;
                    StartCoroutine(DropAnimation(go.transform, randomSpawnPos));
                }
            }
        }

        // A 10 % chance per kill, only when no story dialogue is playing and the cooldown has
        // passed.
        if (!isTalking && Random.Range(0f, 100) < 10f && Time.time > lastoneliner)
        {
            voiceSource.clip = PlayerScript.instance.oneLiners[Random.Range(0, PlayerScript.instance.oneLiners.Length)];
            voiceSource.PlayDelayed(Random.Range(0.5f, 1f));

            lastoneliner = Time.time + Random.Range(10f, 15f);
        }
    }

    /// <summary>
    /// Moves a spawned pickup toward pos at 6 units per second each frame. It adds an upward offset
    /// that starts at 0.16 and falls by 0.4 per second to 0, which lifts the pickup early in its
    /// flight, and it stops within 0.1 of the target.
    /// </summary>
    public IEnumerator DropAnimation(Transform drop, Vector3 pos)
    {
        float startHeight = 0.16f;

        while (Vector3.Distance(drop.position, pos) > 0.1f)
        {
            yield return new WaitForSeconds(Time.deltaTime);
            Vector3 move = Vector3.MoveTowards(drop.position, pos, 6f * Time.deltaTime) + new Vector3(0, startHeight, 0);
            startHeight = Mathf.Max(0f, startHeight - 0.4f * Time.deltaTime);           
            drop.position = move;
        }
    }

    /// <summary>
    /// Spawns a wave's enemies one by one after its startDelay. While the current sub-wave has
    /// budget left it spawns the next enemy; at zero it polls once a second until EnemyDied
    /// advances currentSubWave, and it ends after the last sub-wave.
    /// </summary>
    virtual public IEnumerator Wave(int number)
    {
        // count runs across all sub-waves and indexes the wave's enemies, and in ordered mode its
        // spawnPositions too, so those arrays need at least as many entries as the sum of all
        // sub-wave budgets.
        int count = 0;

        yield return new WaitForSeconds(wavesDatabase[number].startDelay);

        while (wavesDatabase[number].currentSubWave < wavesDatabase[number].subWaves.Length)
        {
            if (wavesDatabase[number].subWaves[wavesDatabase[number].currentSubWave] > 0)
            {
                Transform spawnPos = null;

                if (wavesDatabase[number].randomSpawn)
                {
                    spawnPos = wavesDatabase[number].spawnPositions[Random.Range(0, wavesDatabase[number].spawnPositions.Length)];
                }
                else
                {
                    spawnPos = wavesDatabase[number].spawnPositions[count];
                }

                // The spawn effect plays at a point up to one unit off the spawn transform, and
                // the enemy appears at that same point 1.5 s later.
                Vector3 pos = spawnPos.position + new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f));
                Instantiate(spawnEffect, pos, Quaternion.identity);
                yield return new WaitForSeconds(1.5f);

                GameObject newEnemy = Instantiate(wavesDatabase[number].enemies[count], pos, Quaternion.identity) as GameObject;
                BaseEnemy be = newEnemy.GetComponent<BaseEnemy>();

                be.SpawnDelay();
                wavesDatabase[number].currentEnemies.Add(be);
                // The budget falls only once the enemy is in the list, so a kill during the spawn
                // delay cannot end the sub-wave before it appears.
                wavesDatabase[number].subWaves[wavesDatabase[number].currentSubWave]--;

                count++;

                // Each enemy is set aggressive right away, and shooter types get the wave's fight
                // positions.
                be.OnAggro();

                ShooterSoldierAi sai = newEnemy.GetComponent<ShooterSoldierAi>();

                if (sai)
                {
                    sai.fightPositions = wavesDatabase[number].fightPositions;
                }

                ShooterRocketFlyer rai = newEnemy.GetComponent<ShooterRocketFlyer>();

                if (rai)
                {
                    rai.fightPositions = wavesDatabase[number].fightPositions;
                }

                // The next spawn waits the base cooldown plus or minus up to one second.
                yield return new WaitForSeconds(wavesDatabase[number].baseSpawnCooldown + Random.Range(-1f, 1f));
                lastSubSpawn = Time.time + 15;
            }
            else
            {
                yield return new WaitForSeconds(1);
            }
        }
    }

    /// <summary>
    /// Sends the wave's messageAfterCompleting to this object's components. A name of 0 or 1
    /// characters means no message, and a missing receiver raises no error.
    /// </summary>
    virtual public void FinishWave(int number)
    {
        if (wavesDatabase[number].messageAfterCompleting.Length > 1)
        {
            SendMessage(wavesDatabase[number].messageAfterCompleting, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Stores the state under a key built from the scene index and checkpoint, e.g. scene 2 and
    /// checkpoint 3 give "Autosave2-3", and records that key under "LastSave".
    /// </summary>
    virtual public void SaveCheckpoint(int number)
    {
        string state = GetState(number);
        PlayerPrefs.SetString("Autosave" + Application.loadedLevel + "-" + number, state);

        PlayerPrefs.SetString("LastSave", "Autosave" + Application.loadedLevel + "-" + number);
    }

    /// <summary>
    /// Builds the save string as ';'-separated fields that SetState reads by position: 0 scene
    /// objects, 1 checkpoint, 2 health, 3 armor, 4 weapons, 5 secondary upgrades, 6 stats upgrades,
    /// 7 energy, 8 energy cores, 9 secrets, 10 static enemies, 11 difficulty.
    /// </summary>
    static public string GetState(int checkpoint)
    {
        string state = string.Empty;

        for (int i = 0; i < instance.allGos.Length; i++)
        {
            if (instance.allGos[i])
            {
                if (instance.allGos[i].activeSelf)
                {
                    state += "2:";
                }
                else
                {
                    state += "1:";
                }
            }
            else
            {
                state += "0:";
            }
        }

        state += ";";
        state += checkpoint + ";";
        // Health and armor are cut to whole numbers, so 57.8 is saved as 57.
        state += (int)PlayerScript.instance.m_Player.Health.Get() + ";";
        state += (int)PlayerScript.instance.m_Player.Armor.Get() + ";";

        for (int i = 0; i < PlayerScript.instance.weapons.Length; i++)
        {
            // One entry per weapon as have:ammo:pumpLevel:secondaryType followed by '/', e.g.
            // "1:40:2:0/".
            state += (PlayerScript.instance.weapons[i].have ? "1" : "0") + ":" + PlayerScript.instance.weapons[i].ammoTotal + ":" + PlayerScript.instance.weapons[i].pumpLevel + ":" + PlayerScript.instance.weapons[i].secondaryType + "/";
        }

        state += ";";

        // Supplies field 5 together with its ';' terminator.
        state += GetSecondaryUpgradesString();

        // Exactly five stats upgrades are written, and SetState reads the same five indices.
        for (int i = 0; i < 5; i++)
        {
            state += PlayerScript.instance.statsUpgrades[i] + ":";
        }

        state += ";";

        state += instance.currentEnergy + ";";
        state += instance.currentEnergyCores + ";";

        for (int i = 0; i < instance.secrets.Length; i++)
        {
            state += (instance.secrets[i].activeSelf ? "1:" : "0:");
        }

        state += ";";

        // Written "1" only for an enemy that still exists and is not dead.
        for (int i = 0; i < instance.stageEnemies.Length; i++)
        {
            state += (instance.stageEnemies[i] && !instance.stageEnemies[i].isDead ? "1:" : "0:");
        }

        state += ";";

        state += instance.currentDifficulty + ";";
     
        return state;
    }
    
    /// <summary>
    /// Writes the two upgrade flags of each secondary fire mode as 24 ':'-separated "1" or "0"
    /// entries, in a fixed order: revolver, shotgun, dynamite, MP40, then grenade launcher.
    /// SetState and SetPlayerState read them back by the same indices 0 to 23.
    /// </summary>
    static string GetSecondaryUpgradesString()
    {
        string state = string.Empty;

        //revolver
        SecondaryFireMode fireMode = PlayerScript.instance.WeaponShooters[0].gameObject.GetComponent<RevolverRage>();
        state += (fireMode.secondaryUpgrades[0] ? "1" : "0") + ":";
        state += (fireMode.secondaryUpgrades[1] ? "1" : "0") + ":";

        fireMode = PlayerScript.instance.WeaponShooters[0].gameObject.GetComponent<RevolverHaste>();
        state += (fireMode.secondaryUpgrades[0] ? "1" : "0") + ":";
        state += (fireMode.secondaryUpgrades[1] ? "1" : "0") + ":";

        fireMode = PlayerScript.instance.WeaponShooters[0].gameObject.GetComponent<RevolverSubdual>();
        state += (fireMode.secondaryUpgrades[0] ? "1" : "0") + ":";
        state += (fireMode.secondaryUpgrades[1] ? "1" : "0") + ":";

        //buckshot
        fireMode = PlayerScript.instance.WeaponShooters[1].gameObject.GetComponent<ShotgunRage>();
        state += (fireMode.secondaryUpgrades[0] ? "1" : "0") + ":";
        state += (fireMode.secondaryUpgrades[1] ? "1" : "0") + ":";

        fireMode = PlayerScript.instance.WeaponShooters[1].gameObject.GetComponent<ShotgunHaste>();
        state += (fireMode.secondaryUpgrades[0] ? "1" : "0") + ":";
        state += (fireMode.secondaryUpgrades[1] ? "1" : "0") + ":";

        //dynamite
        fireMode = PlayerScript.instance.WeaponShooters[2].gameObject.GetComponent<DynamiteRage>();
        state += (fireMode.secondaryUpgrades[0] ? "1" : "0") + ":";
        state += (fireMode.secondaryUpgrades[1] ? "1" : "0") + ":";

        fireMode = PlayerScript.instance.WeaponShooters[2].gameObject.GetComponent<DynamiteSubdual>();
        state += (fireMode.secondaryUpgrades[0] ? "1" : "0") + ":";
        state += (fireMode.secondaryUpgrades[1] ? "1" : "0") + ":";

        //mp40
        fireMode = PlayerScript.instance.WeaponShooters[3].gameObject.GetComponent<MP40Rage>();
        state += (fireMode.secondaryUpgrades[0] ? "1" : "0") + ":";
        state += (fireMode.secondaryUpgrades[1] ? "1" : "0") + ":";

        fireMode = PlayerScript.instance.WeaponShooters[3].gameObject.GetComponent<MP40Haste>();
        state += (fireMode.secondaryUpgrades[0] ? "1" : "0") + ":";
        state += (fireMode.secondaryUpgrades[1] ? "1" : "0") + ":";

        fireMode = PlayerScript.instance.WeaponShooters[3].gameObject.GetComponent<MP40Subdual>();
        state += (fireMode.secondaryUpgrades[0] ? "1" : "0") + ":";
        state += (fireMode.secondaryUpgrades[1] ? "1" : "0") + ":";

        //gl
        fireMode = PlayerScript.instance.WeaponShooters[4].gameObject.GetComponent<GrenadeLauncherHaste>();
        state += (fireMode.secondaryUpgrades[0] ? "1" : "0") + ":";
        state += (fireMode.secondaryUpgrades[1] ? "1" : "0") + ":";

        fireMode = PlayerScript.instance.WeaponShooters[4].gameObject.GetComponent<GrenadeLauncherSubdual>();
        state += (fireMode.secondaryUpgrades[0] ? "1" : "0") + ":";
        // The final entry ends with ';', so this string closes field 5 by itself.
        state += (fireMode.secondaryUpgrades[1] ? "1" : "0") + ";";

        return state;
    }

    /// <summary>
    /// Restores a string made by GetState: scene objects, player position and stats, weapons and
    /// fire modes, energy, secrets, static enemies and difficulty. It then calls NoStartCutscene.
    /// </summary>
    static public void SetState(string state)
    {
        string[] statesStrings = state.Split(';');
        
        // Each entry ends with ':', so the split yields one trailing empty entry that matches no
        // case.
        if (statesStrings[0] != string.Empty)
        {
            string[] allGosStates = statesStrings[0].Split(':');

            for (int i = 0; i < allGosStates.Length; i++)
            {
                switch (allGosStates[i])
                {
                    case "0":
                        Destroy(instance.allGos[i]);
                        break;

                    case "1":
                        instance.allGos[i].SetActive(false);
                        break;

                    case "2":
                        instance.allGos[i].SetActive(true);
                        break;
                }
            }
        }

        // Moves the player to the saved checkpoint transform and turns them to its yaw with zero
        // pitch.
        int checkpointPos = System.Convert.ToInt32(statesStrings[1]);
        PlayerScript.instance.tr.position = instance.checkpointPositions[checkpointPos].position;
        PlayerScript.instance.m_Player.Rotation.Set(new Vector2(0f, instance.checkpointPositions[checkpointPos].localEulerAngles.y));

        int health = System.Convert.ToInt32(statesStrings[2]);
        PlayerScript.instance.m_Player.Health.Set(health);

        int armor = System.Convert.ToInt32(statesStrings[3]);
        PlayerScript.instance.m_Player.Armor.Set(armor);

        string[] weps = statesStrings[4].Split('/');

        // The '/' after each weapon leaves a trailing empty entry, and any weapon beyond the saved
        // ones keeps its current values.
        for (int i = 0; i < PlayerScript.instance.weapons.Length; i++)
        {
            if (i < weps.Length && weps[i] != string.Empty)
            {
                string[] weaponStringSplit = weps[i].Split(':');

                PlayerScript.instance.weapons[i].have = (weaponStringSplit[0] == "1");

                PlayerScript.instance.weapons[i].ammoTotal = System.Convert.ToInt32(weaponStringSplit[1]);
                PlayerScript.instance.weapons[i].pumpLevel = System.Convert.ToInt32(weaponStringSplit[2]);
                PlayerScript.instance.weapons[i].secondaryType = System.Convert.ToInt32(weaponStringSplit[3]);

                // Pump level 1 picks the first damage value in that weapon's row; level 0 leaves
                // damage unchanged.
                if (PlayerScript.instance.weapons[i].pumpLevel > 0)
                {
                    PlayerScript.instance.weapons[i].damage = InterfaceController.instance.pumpDamages[i][PlayerScript.instance.weapons[i].pumpLevel - 1];
                }

                // A negative secondaryType means no secondary mode is chosen, so the model keeps
                // its graphics and every fire mode component below ends up disabled.
                if (PlayerScript.instance.weapons[i].secondaryType >= 0)
                {
                    WeaponModelGraphicsControl graphicsControl = PlayerScript.instance.WeaponShooters[i].gameObject.GetComponentInChildren<WeaponModelGraphicsControl>();
                    graphicsControl.ActivateGraphicsMode(PlayerScript.instance.weapons[i].secondaryType);
                }
            }
        }

        string[] upgradesStrings = statesStrings[5].Split(':');

        // Only the fire mode that matches the weapon's secondaryType stays enabled; the upgrade
        // flags are restored for every mode, enabled or not.
        SecondaryFireMode r1 = PlayerScript.instance.WeaponShooters[0].gameObject.GetComponent<RevolverRage>();
        r1.enabled = (PlayerScript.instance.weapons[0].secondaryType == 0);
        r1.secondaryUpgrades[0] = (upgradesStrings[0] == "1");
        r1.secondaryUpgrades[1] = (upgradesStrings[1] == "1");

        r1 = PlayerScript.instance.WeaponShooters[0].gameObject.GetComponent<RevolverHaste>();
        r1.enabled = (PlayerScript.instance.weapons[0].secondaryType == 1);
        r1.secondaryUpgrades[0] = (upgradesStrings[2] == "1");
        r1.secondaryUpgrades[1] = (upgradesStrings[3] == "1");

        r1 = PlayerScript.instance.WeaponShooters[0].gameObject.GetComponent<RevolverSubdual>();
        r1.enabled = (PlayerScript.instance.weapons[0].secondaryType == 2);
        r1.secondaryUpgrades[0] = (upgradesStrings[4] == "1");
        r1.secondaryUpgrades[1] = (upgradesStrings[5] == "1");

        SecondaryFireMode r1m = PlayerScript.instance.WeaponShooters[1].gameObject.GetComponent<ShotgunRage>();
        r1m.enabled = (PlayerScript.instance.weapons[1].secondaryType == 0);
        r1m.secondaryUpgrades[0] = (upgradesStrings[6] == "1");
        r1m.secondaryUpgrades[1] = (upgradesStrings[7] == "1");

        r1m = PlayerScript.instance.WeaponShooters[1].gameObject.GetComponent<ShotgunHaste>();
        r1m.enabled = (PlayerScript.instance.weapons[1].secondaryType == 1);
        r1m.secondaryUpgrades[0] = (upgradesStrings[8] == "1");
        r1m.secondaryUpgrades[1] = (upgradesStrings[9] == "1");

        SecondaryFireMode rd = PlayerScript.instance.WeaponShooters[2].gameObject.GetComponent<DynamiteRage>();
        rd.enabled = (PlayerScript.instance.weapons[2].secondaryType == 0);
        rd.secondaryUpgrades[0] = (upgradesStrings[10] == "1");
        rd.secondaryUpgrades[1] = (upgradesStrings[11] == "1");

        rd = PlayerScript.instance.WeaponShooters[2].gameObject.GetComponent<DynamiteSubdual>();
        rd.enabled = (PlayerScript.instance.weapons[2].secondaryType == 2);
        rd.secondaryUpgrades[0] = (upgradesStrings[12] == "1");
        rd.secondaryUpgrades[1] = (upgradesStrings[13] == "1");

        SecondaryFireMode r2 = PlayerScript.instance.WeaponShooters[3].gameObject.GetComponent<MP40Rage>();
        r2.enabled = (PlayerScript.instance.weapons[3].secondaryType == 0);
        r2.secondaryUpgrades[0] = (upgradesStrings[14] == "1");
        r2.secondaryUpgrades[1] = (upgradesStrings[15] == "1");

        r2 = PlayerScript.instance.WeaponShooters[3].gameObject.GetComponent<MP40Haste>();
        r2.enabled = (PlayerScript.instance.weapons[3].secondaryType == 1);
        r2.secondaryUpgrades[0] = (upgradesStrings[16] == "1");
        r2.secondaryUpgrades[1] = (upgradesStrings[17] == "1");

        r2 = PlayerScript.instance.WeaponShooters[3].gameObject.GetComponent<MP40Subdual>();
        r2.enabled = (PlayerScript.instance.weapons[3].secondaryType == 2);
        r2.secondaryUpgrades[0] = (upgradesStrings[18] == "1");
        r2.secondaryUpgrades[1] = (upgradesStrings[19] == "1");

        SecondaryFireMode ra = PlayerScript.instance.WeaponShooters[4].gameObject.GetComponent<GrenadeLauncherHaste>();
        // The grenade launcher checks modes 1 and 2 only, so a secondaryType of 0 leaves both of
        // its components disabled.
        ra.enabled = (PlayerScript.instance.weapons[4].secondaryType == 1);
        ra.secondaryUpgrades[0] = (upgradesStrings[20] == "1");
        ra.secondaryUpgrades[1] = (upgradesStrings[21] == "1");

        ra = PlayerScript.instance.WeaponShooters[4].gameObject.GetComponent<GrenadeLauncherSubdual>();
        ra.enabled = (PlayerScript.instance.weapons[4].secondaryType == 2);
        ra.secondaryUpgrades[0] = (upgradesStrings[22] == "1");
        ra.secondaryUpgrades[1] = (upgradesStrings[23] == "1");

        ra = PlayerScript.instance.WeaponShooters[5].gameObject.GetComponent<EnergyGunRage>();
        ra.enabled = (PlayerScript.instance.weapons[5].secondaryType == 0);

        // The energy gun's upgrade flags are set here only when the list holds more than the 24
        // entries that GetSecondaryUpgradesString writes.
        if (upgradesStrings.Length >= 25)
        {
            ra.secondaryUpgrades[0] = (upgradesStrings[24] == "1");
            ra.secondaryUpgrades[1] = (upgradesStrings[25] == "1");
        }

        ra = PlayerScript.instance.WeaponShooters[5].gameObject.GetComponent<EnergyGunHaste>();
        ra.enabled = (PlayerScript.instance.weapons[5].secondaryType == 1);

        if (upgradesStrings.Length >= 25)
        {
            ra.secondaryUpgrades[0] = (upgradesStrings[26] == "1");
            ra.secondaryUpgrades[1] = (upgradesStrings[27] == "1");
        }

        // Each stats upgrade level sets a derived maximum: 2 health levels give 140 max health,
        // and 2 armor levels give 130 max armor.
        string[] statsUpg = statesStrings[6].Split(':');

        PlayerScript.instance.statsUpgrades[0] = System.Convert.ToInt32(statsUpg[0]);
        PlayerScript.instance.m_Player.MaxHealth.Set(100 + PlayerScript.instance.statsUpgrades[0] * 20);
        // The health bar and label are refreshed here because the maximum has just changed.
        InterfaceController.instance.healthSlider.value = Mathf.Abs(PlayerScript.instance.m_Player.Health.Get()) / PlayerScript.instance.m_Player.MaxHealth.Get();
        InterfaceController.instance.healthLabel.text = Mathf.Abs(PlayerScript.instance.m_Player.Health.Get()).ToString();

        PlayerScript.instance.statsUpgrades[1] = System.Convert.ToInt32(statsUpg[1]);
        PlayerScript.instance.m_Player.MaxArmor.Set(100 + PlayerScript.instance.statsUpgrades[1] * 15);
        InterfaceController.instance.armorSlider.value = Mathf.Abs(PlayerScript.instance.m_Player.Armor.Get()) / PlayerScript.instance.m_Player.MaxArmor.Get();
        InterfaceController.instance.armorLabel.text = ((int)Mathf.Abs(PlayerScript.instance.m_Player.Armor.Get())).ToString();

        PlayerScript.instance.statsUpgrades[2] = System.Convert.ToInt32(statsUpg[2]);
        // Activity states are reset before the agility state named "Agile" plus the level is
        // switched on, e.g. "Agile2".
        PlayerScript.instance.m_Player.ResetActivityStates();
        PlayerScript.instance.m_Player.SetState("Agile" + PlayerScript.instance.statsUpgrades[2], true, true, false);

        PlayerScript.instance.statsUpgrades[3] = System.Convert.ToInt32(statsUpg[3]);

        // Ammo capacity per weapon grows with the fourth upgrade: level 2 gives 80, 60, 16, 350,
        // 30 and 700.
        PlayerScript.instance.weapons[0].maxAmmo = 60 + PlayerScript.instance.statsUpgrades[3] * 10;
        PlayerScript.instance.weapons[1].maxAmmo = 50 + PlayerScript.instance.statsUpgrades[3] * 5;
        PlayerScript.instance.weapons[2].maxAmmo = 12 + PlayerScript.instance.statsUpgrades[3] * 2;
        PlayerScript.instance.weapons[3].maxAmmo = 300 + PlayerScript.instance.statsUpgrades[3] * 25;
        PlayerScript.instance.weapons[4].maxAmmo = 24 + PlayerScript.instance.statsUpgrades[3] * 3;
        PlayerScript.instance.weapons[5].maxAmmo = 600 + PlayerScript.instance.statsUpgrades[3] * 50;

        PlayerScript.instance.statsUpgrades[4] = System.Convert.ToInt32(statsUpg[4]);
        instance.magicKoefficent = 1f + PlayerScript.instance.statsUpgrades[4] * 0.2f;

        instance.currentEnergy = System.Convert.ToInt32(statesStrings[7]);
        instance.currentEnergyCores = System.Convert.ToInt32(statesStrings[8]);

        // An empty field leaves every secret as it was placed in the scene; otherwise "1" keeps a
        // secret active and anything else hides it.
        if (statesStrings[9] != string.Empty)
        {
            string[] secrets = statesStrings[9].Split(':');

            for (int i = 0; i < instance.secrets.Length; i++)
            {
                instance.secrets[i].SetActive(secrets[i] == "1");
            }
        }

        // Only "0" entries are acted on, destroying the static enemies that were dead or missing
        // when the state was saved.
        if (statesStrings[10] != string.Empty)
        {
            string[] staticEnemies = statesStrings[10].Split(':');

            for (int i = 0; i < instance.stageEnemies.Length; i++)
            {
                if (staticEnemies[i] == "0")
                {
                    Destroy(instance.stageEnemies[i].gameObject);
                }
            }
        }

        // newDifficulty is synced so the loaded difficulty counts as the current one.
        instance.currentDifficulty = System.Convert.ToInt32(statesStrings[11]);
        instance.newDifficulty = instance.currentDifficulty;

        instance.NoStartCutscene();
    }

    /// <summary>
    /// Applies the player part of a GetState string (fields 2 to 8 and 11) the same way SetState
    /// does. It leaves scene objects, player position, secrets and static enemies untouched and
    /// calls no cutscene hook.
    /// </summary>
    static public void SetPlayerState(string state)
    {
        string[] statesStrings = state.Split(';');

        int health = System.Convert.ToInt32(statesStrings[2]);
        PlayerScript.instance.m_Player.Health.Set(health);

        int armor = System.Convert.ToInt32(statesStrings[3]);
        PlayerScript.instance.m_Player.Armor.Set(armor);

        string[] weps = statesStrings[4].Split('/');

        for (int i = 0; i < PlayerScript.instance.weapons.Length; i++)
        {
            if (i < weps.Length && weps[i] != string.Empty)
            {
                string[] weaponStringSplit = weps[i].Split(':');

                PlayerScript.instance.weapons[i].have = (weaponStringSplit[0] == "1");

                PlayerScript.instance.weapons[i].ammoTotal = System.Convert.ToInt32(weaponStringSplit[1]);
                PlayerScript.instance.weapons[i].pumpLevel = System.Convert.ToInt32(weaponStringSplit[2]);
                PlayerScript.instance.weapons[i].secondaryType = System.Convert.ToInt32(weaponStringSplit[3]);

                if (PlayerScript.instance.weapons[i].pumpLevel > 0)
                {
                    PlayerScript.instance.weapons[i].damage = InterfaceController.instance.pumpDamages[i][PlayerScript.instance.weapons[i].pumpLevel - 1];
                }

                if (PlayerScript.instance.weapons[i].secondaryType >= 0)
                {
                    WeaponModelGraphicsControl graphicsControl = PlayerScript.instance.WeaponShooters[i].gameObject.GetComponentInChildren<WeaponModelGraphicsControl>();
                    graphicsControl.ActivateGraphicsMode(PlayerScript.instance.weapons[i].secondaryType);
                }
            }
        }

        string[] upgradesStrings = statesStrings[5].Split(':');

        SecondaryFireMode r1 = PlayerScript.instance.WeaponShooters[0].gameObject.GetComponent<RevolverRage>();
        r1.enabled = (PlayerScript.instance.weapons[0].secondaryType == 0);
        r1.secondaryUpgrades[0] = (upgradesStrings[0] == "1");
        r1.secondaryUpgrades[1] = (upgradesStrings[1] == "1");

        r1 = PlayerScript.instance.WeaponShooters[0].gameObject.GetComponent<RevolverHaste>();
        r1.enabled = (PlayerScript.instance.weapons[0].secondaryType == 1);
        r1.secondaryUpgrades[0] = (upgradesStrings[2] == "1");
        r1.secondaryUpgrades[1] = (upgradesStrings[3] == "1");

        r1 = PlayerScript.instance.WeaponShooters[0].gameObject.GetComponent<RevolverSubdual>();
        r1.enabled = (PlayerScript.instance.weapons[0].secondaryType == 2);
        r1.secondaryUpgrades[0] = (upgradesStrings[4] == "1");
        r1.secondaryUpgrades[1] = (upgradesStrings[5] == "1");

        SecondaryFireMode r1m = PlayerScript.instance.WeaponShooters[1].gameObject.GetComponent<ShotgunRage>();
        r1m.enabled = (PlayerScript.instance.weapons[1].secondaryType == 0);
        r1m.secondaryUpgrades[0] = (upgradesStrings[6] == "1");
        r1m.secondaryUpgrades[1] = (upgradesStrings[7] == "1");

        r1m = PlayerScript.instance.WeaponShooters[1].gameObject.GetComponent<ShotgunHaste>();
        r1m.enabled = (PlayerScript.instance.weapons[1].secondaryType == 1);
        r1m.secondaryUpgrades[0] = (upgradesStrings[8] == "1");
        r1m.secondaryUpgrades[1] = (upgradesStrings[9] == "1");

        SecondaryFireMode rd = PlayerScript.instance.WeaponShooters[2].gameObject.GetComponent<DynamiteRage>();
        rd.enabled = (PlayerScript.instance.weapons[2].secondaryType == 0);
        rd.secondaryUpgrades[0] = (upgradesStrings[10] == "1");
        rd.secondaryUpgrades[1] = (upgradesStrings[11] == "1");

        rd = PlayerScript.instance.WeaponShooters[2].gameObject.GetComponent<DynamiteSubdual>();
        rd.enabled = (PlayerScript.instance.weapons[2].secondaryType == 2);
        rd.secondaryUpgrades[0] = (upgradesStrings[12] == "1");
        rd.secondaryUpgrades[1] = (upgradesStrings[13] == "1");

        SecondaryFireMode r2 = PlayerScript.instance.WeaponShooters[3].gameObject.GetComponent<MP40Rage>();
        r2.enabled = (PlayerScript.instance.weapons[3].secondaryType == 0);
        r2.secondaryUpgrades[0] = (upgradesStrings[14] == "1");
        r2.secondaryUpgrades[1] = (upgradesStrings[15] == "1");

        r2 = PlayerScript.instance.WeaponShooters[3].gameObject.GetComponent<MP40Haste>();
        r2.enabled = (PlayerScript.instance.weapons[3].secondaryType == 1);
        r2.secondaryUpgrades[0] = (upgradesStrings[16] == "1");
        r2.secondaryUpgrades[1] = (upgradesStrings[17] == "1");

        r2 = PlayerScript.instance.WeaponShooters[3].gameObject.GetComponent<MP40Subdual>();
        r2.enabled = (PlayerScript.instance.weapons[3].secondaryType == 2);
        r2.secondaryUpgrades[0] = (upgradesStrings[18] == "1");
        r2.secondaryUpgrades[1] = (upgradesStrings[19] == "1");

        SecondaryFireMode ra = PlayerScript.instance.WeaponShooters[4].gameObject.GetComponent<GrenadeLauncherHaste>();
        ra.enabled = (PlayerScript.instance.weapons[4].secondaryType == 1);
        ra.secondaryUpgrades[0] = (upgradesStrings[20] == "1");
        ra.secondaryUpgrades[1] = (upgradesStrings[21] == "1");

        ra = PlayerScript.instance.WeaponShooters[4].gameObject.GetComponent<GrenadeLauncherSubdual>();
        ra.enabled = (PlayerScript.instance.weapons[4].secondaryType == 2);
        ra.secondaryUpgrades[0] = (upgradesStrings[22] == "1");
        ra.secondaryUpgrades[1] = (upgradesStrings[23] == "1");

        ra = PlayerScript.instance.WeaponShooters[5].gameObject.GetComponent<EnergyGunRage>();
        ra.enabled = (PlayerScript.instance.weapons[5].secondaryType == 0);

        if (upgradesStrings.Length >= 25)
        {
            ra.secondaryUpgrades[0] = (upgradesStrings[24] == "1");
            ra.secondaryUpgrades[1] = (upgradesStrings[25] == "1");
        }

        ra = PlayerScript.instance.WeaponShooters[5].gameObject.GetComponent<EnergyGunHaste>();
        ra.enabled = (PlayerScript.instance.weapons[5].secondaryType == 1);

        if (upgradesStrings.Length >= 25)
        {
            ra.secondaryUpgrades[0] = (upgradesStrings[26] == "1");
            ra.secondaryUpgrades[1] = (upgradesStrings[27] == "1");
        }

        string[] statsUpg = statesStrings[6].Split(':');

        PlayerScript.instance.statsUpgrades[0] = System.Convert.ToInt32(statsUpg[0]);
        PlayerScript.instance.m_Player.MaxHealth.Set(100 + PlayerScript.instance.statsUpgrades[0] * 20);
        InterfaceController.instance.healthSlider.value = Mathf.Abs(PlayerScript.instance.m_Player.Health.Get()) / PlayerScript.instance.m_Player.MaxHealth.Get();
        InterfaceController.instance.healthLabel.text = Mathf.Abs(PlayerScript.instance.m_Player.Health.Get()).ToString();

        PlayerScript.instance.statsUpgrades[1] = System.Convert.ToInt32(statsUpg[1]);
        PlayerScript.instance.m_Player.MaxArmor.Set(100 + PlayerScript.instance.statsUpgrades[1] * 15);
        InterfaceController.instance.armorSlider.value = Mathf.Abs(PlayerScript.instance.m_Player.Armor.Get()) / PlayerScript.instance.m_Player.MaxArmor.Get();
        InterfaceController.instance.armorLabel.text = ((int)Mathf.Abs(PlayerScript.instance.m_Player.Armor.Get())).ToString();

        PlayerScript.instance.statsUpgrades[2] = System.Convert.ToInt32(statsUpg[2]);
        PlayerScript.instance.m_Player.ResetActivityStates();
        PlayerScript.instance.m_Player.SetState("Agile" + PlayerScript.instance.statsUpgrades[2], true, true, false);

        PlayerScript.instance.statsUpgrades[3] = System.Convert.ToInt32(statsUpg[3]);

        PlayerScript.instance.weapons[0].maxAmmo = 60 + PlayerScript.instance.statsUpgrades[3] * 10;
        PlayerScript.instance.weapons[1].maxAmmo = 50 + PlayerScript.instance.statsUpgrades[3] * 5;
        PlayerScript.instance.weapons[2].maxAmmo = 12 + PlayerScript.instance.statsUpgrades[3] * 2;
        PlayerScript.instance.weapons[3].maxAmmo = 300 + PlayerScript.instance.statsUpgrades[3] * 25;
        PlayerScript.instance.weapons[4].maxAmmo = 24 + PlayerScript.instance.statsUpgrades[3] * 3;
        PlayerScript.instance.weapons[5].maxAmmo = 600 + PlayerScript.instance.statsUpgrades[3] * 50;

        PlayerScript.instance.statsUpgrades[4] = System.Convert.ToInt32(statsUpg[4]);
        instance.magicKoefficent = 1f + PlayerScript.instance.statsUpgrades[4] * 0.2f;

        instance.currentEnergy = System.Convert.ToInt32(statesStrings[7]);
        instance.currentEnergyCores = System.Convert.ToInt32(statesStrings[8]);
        instance.currentDifficulty = System.Convert.ToInt32(statesStrings[11]);

        instance.newDifficulty = instance.currentDifficulty;
    }

    /// <summary>
    /// Empty in this class; a derived manager can override it to handle the player's death.
    /// </summary>
    virtual public void PlayerDied()
    {
        
    }

    /// <summary>
    /// Plays a dialogue clip by index unless one is already playing, in which case the request is
    /// dropped rather than queued.
    /// </summary>
    public void AddStoryDialogue(int id, bool isBigPause = false, bool isLast = false)
    {
        if(isTalking)
        {
            return;
        }

        float length = dialogue[id].length;

        voiceSource.PlayOneShot(dialogue[id]);

        StartCoroutine(WaitDialogue(length));
    }

    /// <summary>
    /// Keeps isTalking true for the clip's length, which also blocks kill one-liners in EnemyDied.
    /// </summary>
    IEnumerator WaitDialogue(float dur)
    {
        isTalking = true;

        yield return new WaitForSeconds(dur);

        isTalking = false;
    }

    
}
