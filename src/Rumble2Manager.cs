/*
 * Runs a level that has four points, each with a set of rocks held up as trigger colliders without
 * gravity, spun by AutoMoveAndRotate on their parents, plus point and branch particle objects. A
 * wave end, or NoStartCutscene for a point whose allGos entry is already off, turns that point's
 * particles off and lets its rocks fall as solid bodies. LevelTriggerEntered maps trigger numbers
 * to waves, objects, music moods for level 12, secrets, a checkpoint and the level end. Waves come
 * from the base Wave coroutine or from WaveAssasin, which spawns a fixed list of enemies one at a
 * time. Ending the level grants achievements by difficulty.
 */
using UnityEngine;
using System.Collections;

public class Rumble2Manager : LevelManagerBase {

    /// <summary>
    /// Rock sets for the four points; point N is paired with pointsParticles[N-1],
    /// branchesParticles[N-1] and allGos[10+N].
    /// </summary>
    public GameObject[] point1Rocks;
    public GameObject[] point2Rocks;
    public GameObject[] point3Rocks;
    public GameObject[] point4Rocks;
    /// <summary>
    /// Indexed 0 to 3 in step with the four rock arrays, so both need at least four entries.
    /// </summary>
    public GameObject[] pointsParticles;
    public GameObject[] branchesParticles;

    /// <summary>
    /// The two spots where CreateAbominations places spawn effects and then one abomination each.
    /// </summary>
    public Transform abSpawn1;
    public Transform abSpawn2;
    public GameObject abomination;

    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Base Start runs first, then the level map and the first mission line are shown; the mission
    /// text is English only when Localization.language is exactly "English", otherwise Russian.
    /// </summary>
    public override void Start()
    {
        base.Start();
        InterfaceController.instance.levelsMaps[9].SetActive(true);
        InterfaceController.instance.missionsGos[0].SetActive(true);
        InterfaceController.instance.missions[0].text = Localization.language == "English" ? "Close all energy sources" : "Закройте все источники энегии.";
    }

    /// <summary>
    /// Brings each point to its finished state when its allGos entry (11 to 14 for points 1 to 4)
    /// is already inactive, matching what the EndWave methods do for that point.
    /// </summary>
    public override void NoStartCutscene()
    {
        base.NoStartCutscene();
        if (!allGos[11].activeSelf) {
            pointsParticles[0].SetActive(false);
            branchesParticles[0].SetActive(false);

            for (int i = 0; i < point1Rocks.Length; i++) {
                // Three steps per rock: the child collider stops being a trigger, its rigidbody
                // starts using gravity, and the parent's AutoMoveAndRotate is disabled so it no
                // longer holds the rock moving.
                point1Rocks[i].GetComponentInChildren<Collider>().isTrigger = false;
                point1Rocks[i].GetComponentInChildren<Rigidbody>().useGravity = true;
                point1Rocks[i].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
            }
            // The branch particles' parent also has its AutoMoveAndRotate disabled, even though
            // the particles object itself was just deactivated.
            branchesParticles[0].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
        }

        if (!allGos[12].activeSelf) {
            pointsParticles[1].SetActive(false);
            branchesParticles[1].SetActive(false);

            for (int i = 0; i < point2Rocks.Length; i++) {
                point2Rocks[i].GetComponentInChildren<Collider>().isTrigger = false;
                point2Rocks[i].GetComponentInChildren<Rigidbody>().useGravity = true;
                point2Rocks[i].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
            }
            branchesParticles[1].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
        }

        if (!allGos[13].activeSelf) {
            pointsParticles[2].SetActive(false);
            branchesParticles[2].SetActive(false);

            for (int i = 0; i < point3Rocks.Length; i++) {
                point3Rocks[i].GetComponentInChildren<Collider>().isTrigger = false;
                point3Rocks[i].GetComponentInChildren<Rigidbody>().useGravity = true;
                point3Rocks[i].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
            }
            branchesParticles[2].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
        }

        if (!allGos[14].activeSelf) {
            pointsParticles[3].SetActive(false);
            branchesParticles[3].SetActive(false);

            for (int i = 0; i < point4Rocks.Length; i++) {
                point4Rocks[i].GetComponentInChildren<Collider>().isTrigger = false;
                point4Rocks[i].GetComponentInChildren<Rigidbody>().useGravity = true;
                point4Rocks[i].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
            }
            branchesParticles[3].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
        }
    }

    /// <summary>
    /// The trigger's object is deactivated before the switch, so one entry is handled once; numbers
    /// with no case, such as 7, only deactivate the trigger.
    /// </summary>
    public override void LevelTriggerEntered(LevelTrigger trigger)
    {
        trigger.gameObject.SetActive(false);
        switch (trigger.number)
        {
            // Starts the two-abomination spawn without a wave entry, sound or music change.
            case 0:
                StartCoroutine(CreateAbominations());
                break;
            // Wave entries are not trigger numbers: trigger 1 runs wave 0, trigger 2 wave 1,
            // trigger 3 wave 2 and trigger 14 wave 3.
            case 1://Волна 1, Jungle3
                StartCoroutine(Wave(0));
                allGos[0].SetActive(true);
                levelSoundsSource.PlayOneShot(levelSounds[0]);
                MusicManager.instance.ActivateMood(MusicMood.Battle, 12);
                break;
            // Wave 1 runs through WaveAssasin rather than the base Wave coroutine, so its enemies
            // come from a fixed ordered list.
            case 2:
                StartCoroutine(WaveAssasin(1));
                levelSoundsSource.PlayOneShot(levelSounds[0]);
                MusicManager.instance.ActivateMood(MusicMood.Battle, 12);
                break;
            case 3://Волна 2, Jungle4
                StartCoroutine(Wave(2));
                allGos[3].SetActive(true);
                levelSoundsSource.PlayOneShot(levelSounds[0]);
                MusicManager.instance.ActivateMood(MusicMood.Battle, 12);
                break;
            case 4://Лазеро-трапы, Jungle4
                allGos[5].SetActive(true);
                break;
            case 5://Лазеро-трапы, Jungle4
                allGos[7].SetActive(true);
                break;
            case 6://Робот-пилот, Jungle5
                allGos[9].SetActive(true);
                break;
            // Four separate triggers show the same green secret message for 2 seconds.
            case 8:
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
                break;
            case 9:
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
                break;
            case 10:
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
                break;
            case 11:
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2f);
                break;
            // Saves checkpoint 1; checkpoints 2 to 5 are saved by EndWave1 to EndWave4.
            case 12://Jungle4
                SaveCheckpoint(1);
                InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
                break;
            case 13://Конец Jungle5
                EndLevelTrigger();
                break;
            case 14://Волна 3, Jungle5
                StartCoroutine(Wave(3));
                levelSoundsSource.PlayOneShot(levelSounds[0]);
                MusicManager.instance.ActivateMood(MusicMood.Battle, 12);
                break;
        }
    }

    /// <summary>
    /// Ends point 1: its wave object goes off, music returns to Calm for level 12, and the point's
    /// rocks are released as in NoStartCutscene.
    /// </summary>
    public void EndWave1(){//Jungle3, конец волны
        allGos[0].SetActive(false);
        MusicManager.instance.ActivateMood(MusicMood.Calm, 12);
        pointsParticles[0].SetActive(false);
        branchesParticles[0].SetActive(false);

        for (int i = 0; i < point1Rocks.Length; i++){
            point1Rocks[i].GetComponentInChildren<Collider>().isTrigger = false;
            point1Rocks[i].GetComponentInChildren<Rigidbody>().useGravity = true;
            point1Rocks[i].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
        }
        branchesParticles[0].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;

        // Reads allGos[11] to [14] as they currently are; this method does not change them, so
        // allGos[15] and [16] go off only once all four are already inactive.
        if (!allGos[11].activeSelf && !allGos[12].activeSelf && !allGos[13].activeSelf && !allGos[14].activeSelf) {
            allGos[15].SetActive(false);
            allGos[16].SetActive(false);
        }

        SaveCheckpoint(2);
        InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);

    }

    /// <summary>
    /// Unlike the other wave ends this one switches allGos[1] off and allGos[2] on before releasing
    /// point 2.
    /// </summary>
    public void EndWave2()//Jungle3, конец волны
    {//Подрыв основного моста
        allGos[1].SetActive(false);
        allGos[2].SetActive(true);
        MusicManager.instance.ActivateMood(MusicMood.Calm, 12);
        pointsParticles[1].SetActive(false);
        branchesParticles[1].SetActive(false);

        for (int i = 0; i < point2Rocks.Length; i++){
            point2Rocks[i].GetComponentInChildren<Collider>().isTrigger = false;
            point2Rocks[i].GetComponentInChildren<Rigidbody>().useGravity = true;
            point2Rocks[i].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
        }
        branchesParticles[1].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;

        if (!allGos[11].activeSelf && !allGos[12].activeSelf && !allGos[13].activeSelf && !allGos[14].activeSelf) {
            allGos[15].SetActive(false);
            allGos[16].SetActive(false);
        }

        SaveCheckpoint(3);
        InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
    }

    /// <summary>
    /// Ends point 3 and saves checkpoint 4.
    /// </summary>
    public void EndWave3()//Jungle4, конец волны
    {
        allGos[3].SetActive(false);
        MusicManager.instance.ActivateMood(MusicMood.Calm, 12);
        pointsParticles[2].SetActive(false);
        branchesParticles[2].SetActive(false);

        for (int i = 0; i < point3Rocks.Length; i++){
            point3Rocks[i].GetComponentInChildren<Collider>().isTrigger = false;
            point3Rocks[i].GetComponentInChildren<Rigidbody>().useGravity = true;
            point3Rocks[i].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
        }
        branchesParticles[2].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;

        if (!allGos[11].activeSelf && !allGos[12].activeSelf && !allGos[13].activeSelf && !allGos[14].activeSelf) {
            allGos[15].SetActive(false);
            allGos[16].SetActive(false);
        }

        SaveCheckpoint(4);
        InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
    }

    /// <summary>
    /// Touches no numbered allGos entry for its own wave, only the point 4 release and the shared
    /// all-off check.
    /// </summary>
    public void EndWave4()//Jungle5
    {
        MusicManager.instance.ActivateMood(MusicMood.Calm, 12);
        pointsParticles[3].SetActive(false);
        branchesParticles[3].SetActive(false);

        for (int i = 0; i < point4Rocks.Length; i++){
            point4Rocks[i].GetComponentInChildren<Collider>().isTrigger = false;
            point4Rocks[i].GetComponentInChildren<Rigidbody>().useGravity = true;
            point4Rocks[i].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;
        }
        branchesParticles[3].transform.parent.gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = false;

        if (!allGos[11].activeSelf && !allGos[12].activeSelf && !allGos[13].activeSelf && !allGos[14].activeSelf) {
            allGos[15].SetActive(false);
            allGos[16].SetActive(false);
        }

        SaveCheckpoint(5);
        InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2f);
    }

    /// <summary>
    /// Uses a single counter across all sub-waves, so the nth enemy spawned is enemies[n]; enemies,
    /// and spawnPositions when randomSpawn is off, need at least as many entries as the sum of all
    /// sub-wave budgets.
    /// </summary>
    public virtual IEnumerator WaveAssasin(int number){
        int count = 0;
        yield return new WaitForSeconds(wavesDatabase[number].startDelay);
        // Ends only when currentSubWave reaches subWaves.Length; this coroutine never advances
        // currentSubWave.
        while (wavesDatabase[number].currentSubWave < wavesDatabase[number].subWaves.Length){
            if (wavesDatabase[number].subWaves[wavesDatabase[number].currentSubWave] > 0) {
                Transform spawnPos = null;
                if (wavesDatabase[number].randomSpawn) {
                    spawnPos = wavesDatabase[number].spawnPositions[Random.Range(0, wavesDatabase[number].spawnPositions.Length)];
                }
                else {
                    spawnPos = wavesDatabase[number].spawnPositions[count];
                }
                // The spot is picked and jittered up to 1 unit on x and z before the 1.5 s wait,
                // so the enemy appears where the position was fixed.
                Vector3 pos = spawnPos.position + new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
                yield return new WaitForSeconds(1.5f);
                GameObject newEnemy = (GameObject)Instantiate(wavesDatabase[number].enemies[count], pos, Quaternion.identity);
                BaseEnemy be = newEnemy.GetComponent<BaseEnemy>();
                be.SpawnDelay();
                wavesDatabase[number].currentEnemies.Add(be);
                // The budget falls once the enemy is in the list, so a kill during the spawn delay
                // cannot end the sub-wave before it appears.
                wavesDatabase[number].subWaves[wavesDatabase[number].currentSubWave] -= 1;
                count += 1;
                be.OnAggro();
                // Either AI type, if present, gets the wave's fight positions; an enemy with
                // neither keeps its own.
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
                // Delay before the next spawn is the base cooldown plus up to 1 s either way, e.g.
                // 3 gives between 2 and 4 seconds.
                yield return new WaitForSeconds(wavesDatabase[number].baseSpawnCooldown + Random.Range(-1f, 1f));
            }
            else {
                // A zero budget only polls once per second until currentSubWave changes.
                yield return new WaitForSeconds(1f);
            }
        }
    }

    /// <summary>
    /// Both spawn effects appear at once and the two abominations follow 1.5 s later, one at each
    /// spawn point.
    /// </summary>
    IEnumerator CreateAbominations(){
        Instantiate(spawnEffect, abSpawn1.position, Quaternion.identity);
        Instantiate(spawnEffect, abSpawn2.position, Quaternion.identity);
        yield return new WaitForSeconds(1.5f);

        GameObject newA = (GameObject)Instantiate(abomination, abSpawn1.position, Quaternion.identity);
        // DontRequireReceiver makes these calls no-ops on a prefab without SpawnDelay or OnAggro
        // instead of logging an error.
        newA.SendMessage("SpawnDelay", SendMessageOptions.DontRequireReceiver);
        newA.SendMessage("OnAggro", SendMessageOptions.DontRequireReceiver);

        newA = (GameObject)Instantiate(abomination, abSpawn2.position, Quaternion.identity);
        newA.SendMessage("SpawnDelay", SendMessageOptions.DontRequireReceiver);
        newA.SendMessage("OnAggro", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Achievement 3 is granted at any difficulty, 4 at difficulty 2 or more and 5 at 3 or more, so
    /// difficulty 3 grants all three.
    /// </summary>
    public override void EndLevelTrigger()
    {
        base.EndLevelTrigger();
        SteamManager.Instance.GetAchievement(3);
        if (currentDifficulty >= 2)
        {
            SteamManager.Instance.GetAchievement(4);
        }
        if (currentDifficulty >= 3)
        {
            SteamManager.Instance.GetAchievement(5);
        }
    }
}
