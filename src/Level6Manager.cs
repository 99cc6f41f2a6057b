/*
 * Drives level 6: wave fights behind locked doors, two generators, a pair of temple plates and a
 * boss, all keyed off numbered triggers and public callbacks. LevelTriggerEntered starts waves,
 * locks doors and tints their emission red; the EndWave methods unlock them, tint them green and
 * save checkpoints. Timed story lines and staged effects run as coroutines that wait on
 * WaitForSeconds. GeneratorDestoyed and NoStartCutscene share the two generator flags, and door 4
 * opens only once both are set. EndWave4 shows the plates as allGos[4] and [5]. Triggers 12 and 13
 * hide them, and hiding both clears allGos[0].
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ch.sycoforge.Decal;

public class Level6Manager : LevelManagerBase
{
	#region Fields

	/// <summary>
	/// Only indices 0 and 1 are used, one for each brute spawned by TwoBrutesSpawn.
	/// </summary>
	public Transform[] brutesSapwnPositions;
	public GameObject bruteSapwn;
	public HitlerBoss boss;

	public GameObject nexusEffect;
	public GameObject waveEffect;
	public Transform bossPlaceEffect;
	/// <summary>
	/// Counts EnergyBlastedWithPistol calls. It is never reset in this class.
	/// </summary>
	int currentBlastedWithP;

	public GameObject TempleDoor;

	/// <summary>
	/// These five arrays are parallel: index i is the same tube in each. TeethiesFree walks indices
	/// 0 to 5, so each needs at least six entries.
	/// </summary>
	public GameObject[] tubesParticles;
    public GameObject[] tubesOriginalMeshes;
    public GameObject[] tubesDebris1;
    public GameObject[] tubesDebris2;
	public BaseEnemy[] tubeTeethies;

	public Door[] levelDoors;
	public MeshRenderer[] doorsRenderer;

	/// <summary>
	/// Set either by GeneratorDestoyed or by NoStartCutscene from the state of allGos[79] and [80].
	/// Door 4 opens only when both are true.
	/// </summary>
	public bool firstGeneratorDestoyed = false;
    public bool secondGeneratorDestroyed = false;

	#endregion

	#region Level

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		MusicManager.instance.ActivateMood(MusicMood.Calm, 6);

		InterfaceController.instance.missionsGos[0].SetActive(true);
		InterfaceController.instance.missions[0].text = (Localization.language == "English" ? "Find the way to the temple." : "Найдите путь к храму.");

		InterfaceController.instance.levelsMaps[5].SetActive(true);
    }

    public override void LevelTriggerEntered(LevelTrigger trigger)
	{
		// Hiding the trigger makes each trigger number fire once, unless something turns it back
		// on.
		trigger.gameObject.SetActive(false);
		switch (trigger.number)
		{
			case 0:
                {
					StartCoroutine(Wave(0));
					levelDoors[0].isLocked = true;
					levelDoors[1].isLocked = true;

					// The red is scaled by LinearToGammaSpace(2.0f), so its channels go above 1
					// and the emission reads brighter than plain red.
					Color color = Color.red;
					Color finalColor = color * Mathf.LinearToGammaSpace(2.0f);
					// Each renderer gets its own material copy before the emission is changed, so
					// the new color applies to that door's material.
					doorsRenderer[0].material = new Material(doorsRenderer[0].material);
					doorsRenderer[0].material.SetColor("_EmissionColor", finalColor);
					doorsRenderer[1].material = new Material(doorsRenderer[1].material);
					doorsRenderer[1].material.SetColor("_EmissionColor", finalColor);
					MusicManager.instance.ActivateMood(MusicMood.Battle, 6);
                } break;
			case 1:
				{
					StartCoroutine(Wave(1));
					levelDoors[2].isLocked = true;
					levelDoors[3].isLocked = true;
                    MusicManager.instance.ActivateMood(MusicMood.Tension, 6);
                } break;
            // The tubes release their enemies one by one over the next 72 seconds while wave 2
            // runs.
            case 2:
                {			
					StartCoroutine(TeethiesFree());
					StartCoroutine(Wave(2));
					levelDoors[4].isLocked = true;
					levelDoors[5].isLocked = true;

					Color color = Color.red;
					Color finalColor = color * Mathf.LinearToGammaSpace(2.0f);
					doorsRenderer[2].material = new Material(doorsRenderer[2].material);
					doorsRenderer[2].material.SetColor("_EmissionColor", finalColor);
					doorsRenderer[3].material = new Material(doorsRenderer[3].material);
					doorsRenderer[3].material.SetColor("_EmissionColor", finalColor);
					MusicManager.instance.ActivateMood(MusicMood.Battle, 6);
				} break;
			case 3:
				{
					StartCoroutine(Wave(3));
					MusicManager.instance.ActivateMood(MusicMood.Battle, 6);
				} break;
			case 4:
				{
					SaveCheckpoint(1);
					InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);
				}
				break;
			case 5:
				{
					SaveCheckpoint(3);
					InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);
				}
				break;
			case 6:
				{
					SaveCheckpoint(6);
					InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);
				}
				break;
			case 7://secret
				SteamManager.Instance.GetAchievement(104);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2);
				break;
			case 8://secret
				SteamManager.Instance.GetAchievement(105);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2);
				break;
			case 9://secret
				SteamManager.Instance.GetAchievement(106);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2);
				break;
			case 10://secret
				SteamManager.Instance.GetAchievement(107);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2);
				break;
			case 11://secret
				SteamManager.Instance.GetAchievement(108);
				InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Secret found!" : "Секрет найден!", Color.green, 2);
				break;
			// Plate one. The success sound and checkpoint 8 happen only when the other plate's
			// object is also hidden, so either stepping order works. Otherwise the partial sound
			// levelSounds[0] plays.
			case 12:
                {
					allGos[4].SetActive(false);
					if (!allGos[4].activeSelf && !allGos[5].activeSelf)
					{
						allGos[0].SetActive(false);
						SaveCheckpoint(8);
						InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);
						levelSoundsSource.PlayOneShot(levelSounds[1]);
					}
                    else
                    {
						levelSoundsSource.PlayOneShot(levelSounds[0]);
                    }	
                }
				break;
			// Mirror of case 12 for the second plate.
			case 13:
                {
					allGos[5].SetActive(false);
					if (!allGos[4].activeSelf && !allGos[5].activeSelf)
					{
						allGos[0].SetActive(false);
						SaveCheckpoint(8);
						InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);
						levelSoundsSource.PlayOneShot(levelSounds[1]);
					}
					else
					{
						levelSoundsSource.PlayOneShot(levelSounds[0]);
					}
				}
				break;
			// allGos[0] is turned back on here after the plates cleared it. On difficulty 0 only,
			// three more objects are enabled as well.
			case 14:
				{
					allGos[0].SetActive(true);
					StartCoroutine(BossActivation());
					MusicManager.instance.ActivateMood(MusicMood.Boss, 6);
					StartCoroutine(HesDead());
					if (currentDifficulty == 0)
					{
						allGos[92].SetActive(true);
						allGos[93].SetActive(true);
						allGos[94].SetActive(true);
					}
				}
				break;
			// Grants weapon slot 5 before the base end-level handling runs.
			case 15:
				PlayerScript.instance.weapons[5].have = true;
				EndLevelTrigger();
				break;
			case 16:
				MusicManager.instance.ActivateMood(MusicMood.Tension, 6);
                if (Localization.language == "English")
                {
					InterfaceController.instance.AddVoiceMessage("Impressive achievement of creating a new life with the power. Very strong and tough specimen.", 10, true);
					AddStoryDialogue(2, false);
					
				}
				else
				{
					InterfaceController.instance.AddVoiceMessage("Впечатляющее достижение в создании новой жизни с помощью силы. Очень сильный и выносливый экземпляр", 10, true);
					AddStoryDialogue(2, false);
				}
				// AndUgly waits 11 seconds, past the 10-second message above, before its reply.
				StartCoroutine(AndUgly());
				break;
			case 17:
				MusicManager.instance.ActivateMood(MusicMood.Horror, 6);
				break;
			case 18:
				if (Localization.language == "English")
				{
					InterfaceController.instance.AddVoiceMessage("They blocked the entrance, we need to destroy main and secondary generators, powering security system.", 9, true);
					AddStoryDialogue(3, false);
				}
				else
				{
					InterfaceController.instance.AddVoiceMessage("Они заблокировали проход, и нам нужно уничтожить главный и дополнительный генераторы, которые поддерживают систему охраны", 9, true);
					AddStoryDialogue(3, false);
				}
				break;
            // The brutes appear 1.5 seconds after this trigger; see TwoBrutesSpawn.
            case 19:
				StartCoroutine(TwoBrutesSpawn());
                break;
		}
	}
	#region StoryTriggers
	/// <summary>
	/// Waits 7 seconds after the first line and 5 after the 4.2-second reply.
	/// </summary>
	IEnumerator HesDead()
	{
        if (Localization.language == "English")
        {
			InterfaceController.instance.AddVoiceMessage("I believe you know who it is, his name is Adolf Hitler.", 7, true);
			AddStoryDialogue(7, false);
			yield return new WaitForSeconds(7f);
			InterfaceController.instance.AddVoiceMessage("Wait, is he alive? Do I need to kill him again?", 4.2f, false);
			AddStoryDialogue(8, false);
			yield return new WaitForSeconds(5f);
		}
        else
        {
			InterfaceController.instance.AddVoiceMessage("Я думаю ты знаешь кто это. Его имя Адольф Гитлер", 7, true);
			AddStoryDialogue(7, false);
			yield return new WaitForSeconds(7f);
			InterfaceController.instance.AddVoiceMessage("Подождите он что, живой? Мне его опять убивать?.", 4.2f, false);
			AddStoryDialogue(8, false);
			yield return new WaitForSeconds(5f);
		}
	}
	IEnumerator AndUgly()
	{
		yield return new WaitForSeconds(11f);
        if (Localization.language == "English")
        {
			InterfaceController.instance.AddVoiceMessage("And ugly", 1, true);
			AddStoryDialogue(4, false);
		}
        else
        {
			InterfaceController.instance.AddVoiceMessage("И уродливый", 1, true);
			AddStoryDialogue(4, false);
		}
	}
	/// <summary>
	/// Shows the spawn effect at both points, waits 1.5 seconds, then creates both brutes there.
	/// Each new brute must carry a BaseEnemy, because GetComponent is used without a null check.
	/// </summary>
	IEnumerator TwoBrutesSpawn()
	{

		Instantiate(spawnEffect, brutesSapwnPositions[0].position, Quaternion.identity);
		Instantiate(spawnEffect, brutesSapwnPositions[1].position, Quaternion.identity);

		yield return new WaitForSeconds(1.5f);

		GameObject newEnemy = (GameObject)Instantiate(bruteSapwn, brutesSapwnPositions[0].position, brutesSapwnPositions[0].rotation);
		GameObject newEnemy1 = (GameObject)Instantiate(bruteSapwn, brutesSapwnPositions[1].position, brutesSapwnPositions[1].rotation);

		BaseEnemy be = newEnemy.GetComponent<BaseEnemy>();
		be.SpawnDelay();
		// Aggroing straight away means the brutes engage without having to notice the player
		// first.
		be.OnAggro();
		be = newEnemy1.GetComponent<BaseEnemy>();
		be.SpawnDelay();
		be.OnAggro();

	}
	#endregion

	/// <summary>
	/// The boss wakes at once, but its health bar appears only after about 11.5 seconds: 1 + 1.75 +
	/// about 1 for the loop + 1.5 + 6.25.
	/// </summary>
	IEnumerator BossActivation()
	{
		boss.BossAwake();
		yield return new WaitForSeconds(1f);
		nexusEffect.SetActive(true);
		yield return new WaitForSeconds(1.75f);
		waveEffect.SetActive(true);

		// Fifty steps roughly 0.02 seconds apart. Each step moves 10 × deltaTime, so distance
		// depends on frame time: at 60 fps, about 0.167 units per step and about 8.3 units in
		// total. MoveTowards never overshoots bossPlaceEffect.
		for(int i = 0; i < 50; i++)
        {
			yield return new WaitForSeconds(0.02f);
			waveEffect.transform.position = Vector3.MoveTowards(waveEffect.transform.position, bossPlaceEffect.position, 10 * Time.deltaTime);
        }

		yield return new WaitForSeconds(1.5f);
		waveEffect.SetActive(false);
		nexusEffect.SetActive(false);
		yield return new WaitForSeconds(6.25f);
		InterfaceController.instance.bossHealth.gameObject.SetActive(true);
	}

    /// <summary>
    /// Starts the closing dialogue and grants achievement 114.
    /// </summary>
    public void BossDied()
    {
		StartCoroutine(BossDeathRoutine());
		SteamManager.Instance.GetAchievement(114);
	}
    public void EnergyBlastedWithPistol()
    {
		currentBlastedWithP++;
		// Uses >= rather than ==, so the 50th call and every later call request the achievement
		// again.
		if(currentBlastedWithP >= 50)
			SteamManager.Instance.GetAchievement(115);
	}
	IEnumerator BossDeathRoutine()
	{
        if (Localization.language == "English")
        {
			InterfaceController.instance.AddVoiceMessage("Yes! Finally, we have a trace for the home world of The Putrid Ones. The source, that gave him his powers are leading there. Time to go.", 14, true);
			AddStoryDialogue(9, true);
		}
        else
        {
			InterfaceController.instance.AddVoiceMessage("Наконец-то у нас есть след, ведущий прямо в мир Гнилых. Источник, который дал ему силу ведет нас прямо туда. Нам пора.", 14, true);
			AddStoryDialogue(9, true);
		}
		// The end trigger is enabled after 10 seconds, while the 14-second message is still
		// playing.
		yield return new WaitForSeconds(10);
		endLevelTrigger.SetActive(true);
	}

	/// <summary>
	/// Frees one tube every 12 seconds, the first at 12 s and the sixth at 72 s. Each swaps the
	/// intact mesh for particles and two debris pieces, then revives the tube's enemy.
	/// </summary>
	IEnumerator TeethiesFree()
	{
		for (int i = 0; i < 6; i++)
        {
			yield return new WaitForSeconds(12);
			tubesParticles[i].SetActive(true);
            tubesOriginalMeshes[i].SetActive(false);
            tubesDebris1[i].SetActive(true);
            tubesDebris2[i].SetActive(true);

			// An impulse of 10 from the first debris piece's position within radius 5, with upward
			// modifier 1, throws the second piece clear.
			tubesDebris2[i].GetComponent<Rigidbody>().AddExplosionForce(10, tubesDebris1[i].transform.position, 5, 1, ForceMode.Impulse);
			// The enemy is enabled and marked not dead before OnAggro, so it joins the fight as a
			// live unit.
			tubeTeethies[i].enabled = true;
			tubeTeethies[i].isDead = false;
			tubeTeethies[i].OnAggro();
		}
    }
    /// <summary>
    /// Undoes case 0: it unlocks doors 0 and 1, tints their emission green at the same doubled
    /// intensity and saves checkpoint 2.
    /// </summary>
    public void EndWave1()
    {
		levelDoors[0].isLocked = false;
		levelDoors[1].isLocked = false;

		Color color = Color.green;
		Color finalColor = color * Mathf.LinearToGammaSpace(2.0f);
		doorsRenderer[0].material = new Material(doorsRenderer[0].material);
		doorsRenderer[0].material.SetColor("_EmissionColor", finalColor);
		doorsRenderer[1].material = new Material(doorsRenderer[1].material);
		doorsRenderer[1].material.SetColor("_EmissionColor", finalColor);

		SaveCheckpoint(2);
		InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);

		MusicManager.instance.ActivateMood(MusicMood.Calm, 6);
	}
	public void EndWave2()
	{
		levelDoors[2].isLocked = false;
		levelDoors[3].isLocked = false;

		SaveCheckpoint(4);
		InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);

		MusicManager.instance.ActivateMood(MusicMood.Calm, 6);
	}
	/// <summary>
	/// Unlocks doors 4 and 5 locked by case 2 and turns renderers 2 and 3 green.
	/// </summary>
	public void EndWave3()
	{
		levelDoors[4].isLocked = false;
		levelDoors[5].isLocked = false;

		Color color = Color.green;
		Color finalColor = color * Mathf.LinearToGammaSpace(2.0f);
		doorsRenderer[2].material = new Material(doorsRenderer[2].material);
		doorsRenderer[2].material.SetColor("_EmissionColor", finalColor);
		doorsRenderer[3].material = new Material(doorsRenderer[3].material);
		doorsRenderer[3].material.SetColor("_EmissionColor", finalColor);

		SaveCheckpoint(7);
		InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);

		MusicManager.instance.ActivateMood(MusicMood.Calm, 6);
	}

	/// <summary>
	/// Shows both temple plates, the objects that triggers 12 and 13 later hide, and stops the
	/// music for the voice line.
	/// </summary>
	public void EndWave4()
    {
		allGos[4].SetActive(true);
		allGos[5].SetActive(true);
		MusicManager.instance.StopMusic();
		if (Localization.language == "English")
		{
			InterfaceController.instance.AddVoiceMessage("They managed to also block the temple, but luckily, I can unlock it without much problem. Go to the plates on each side of the temple and I will clear the protection.", 14, true);
			AddStoryDialogue(6, false);
		}                    
		else
        {
			InterfaceController.instance.AddVoiceMessage("Они также сумели заблокировать храм, к счастью,  я смогу разблокировать его без особых проблем. Подойди к плитам с каждой стороны храма, и я сниму защиту.", 14, true);
			AddStoryDialogue(6, false);
		}			

	}
    /// <summary>
    /// Rebuilds the generator flags from saved scene state: an inactive allGos[79] or [80] counts
    /// as that generator destroyed.
    /// </summary>
    public override void NoStartCutscene()
    {
        base.NoStartCutscene();

		if (!allGos[79].activeSelf)
		{
			firstGeneratorDestoyed = true;
		}

        if (!allGos[80].activeSelf)
        {
            secondGeneratorDestroyed = true;
			MusicManager.instance.ActivateMood(MusicMood.Calm, 6);
		}
        
		// Repeats the door-4 unlock and green tint from GeneratorDestoyed, without its voice line.
		if(firstGeneratorDestoyed && secondGeneratorDestroyed)
        {
			levelDoors[4].isLocked = false;
			Color color = Color.green;
			Color finalColor = color * Mathf.LinearToGammaSpace(2.0f);
			doorsRenderer[2].material = new Material(doorsRenderer[2].material);
			doorsRenderer[2].material.SetColor("_EmissionColor", finalColor);
		}
    }
    public override void StartCutscene()
	{
		base.StartCutscene();

		StartCoroutine(StartCutsceneRoutine());		
	}

	/// <summary>
	/// Like the other dialogues, each wait is half a second longer than the message it follows.
	/// </summary>
	private IEnumerator StartCutsceneRoutine()
	{
		if (Localization.language == "English")
		{
			InterfaceController.instance.AddVoiceMessage("We are close now. I can feel source of the energy nearby.", 7, true);
			AddStoryDialogue(0, false);
			yield return new WaitForSeconds(7.5f);
			InterfaceController.instance.AddVoiceMessage("Here we go again, with the feelings shit.", 3, false);
			AddStoryDialogue(1, false);
			yield return new WaitForSeconds(3.5f);
		}
		else
		{
			InterfaceController.instance.AddVoiceMessage("Мы уже близко. Я чувствую источник энергии неподалеку.", 7, true);
			AddStoryDialogue(0, false);
			yield return new WaitForSeconds(7.5f);
			InterfaceController.instance.AddVoiceMessage("Ну вот снова всё это дерьмо с чувствами.", 3, false);
			AddStoryDialogue(1, false);
			yield return new WaitForSeconds(3.5f);
		}
	}
	public override void Update()
	{
		base.Update();
	}


	public override void EndLevelTrigger()
	{
		base.EndLevelTrigger();

		// The achievements stack: difficulty 2 adds 112, and difficulty 3 or higher adds 113 as
		// well.
		SteamManager.Instance.GetAchievement(111);
		if (currentDifficulty >= 2)
		{
			SteamManager.Instance.GetAchievement(112);
		}
		if (currentDifficulty >= 3)
		{
			SteamManager.Instance.GetAchievement(113);
		}
	}

	public override void EnemyDied(BaseEnemy en)
	{
		base.EnemyDied(en);
	}

	public override void FinishWave(int number)
	{
		base.FinishWave(number);
	}

	/// <summary>
	/// Number 0 also saves checkpoint 5; number 1 only sets its flag. Any other number changes
	/// nothing but still runs the both-destroyed check below.
	/// </summary>
	public void GeneratorDestoyed(int number)
    {
        if (number == 0)
        {
            firstGeneratorDestoyed = true;
            SaveCheckpoint(5);
            InterfaceController.instance.BigMessages.Add(Localization.language == "English" ? "Checkpoint saved!" : "Контрольная точка!", Color.white, 2);
		}
		
		if(number == 1)
        {
			secondGeneratorDestroyed = true;
		}
		
		// Unlocks only door 4 and tints renderer 2. Door 5 and renderer 3 keep whatever state case
		// 2 or EndWave3 gave them.
		if(firstGeneratorDestoyed && secondGeneratorDestroyed)
        {
			levelDoors[4].isLocked = false;
			Color color = Color.green;
			Color finalColor = color * Mathf.LinearToGammaSpace(2.0f);
			doorsRenderer[2].material = new Material(doorsRenderer[2].material);
			doorsRenderer[2].material.SetColor("_EmissionColor", finalColor);

			if (Localization.language == "English")
			{
				InterfaceController.instance.AddVoiceMessage("Good, now you can go through blocked door.", 6, true);
				AddStoryDialogue(5, false);
			}
			else
			{
				InterfaceController.instance.AddVoiceMessage("Хорошо, теперь ты можешь пройти сквозь закрытую дверь", 6, true);
				AddStoryDialogue(5, false);
			}
		}
    }

	#endregion
}
