using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene 4: the Nazi camp and the bunker, along +z (pieces from LevelKit13). Tension, checkpoint 1, the gate (checkpoint 4),
/// the first camp, wave 0 (opens the bunker door), checkpoint 2, the second camp, checkpoint 3, the bunker door, the end;
/// secrets off the path at x = 20.
/// </summary>
public static class Level4Scene
{
	public static void Build()
	{
		LevelRig rig = LevelRig.Build();
		Animator an = rig.Player.gameObject.AddComponent<Animator>();
		an.enabled = false;
		Level4Manager m = LevelKit13.Manager<Level4Manager>(new[] {0f, 10f, 25f, 35f, 15f}, 50f, 4, 1);
		GameObject go = m.gameObject;
		m.playerController = rig.Player.GetComponent<vp_FPController>();
		m.playerCameraScript = rig.Player.GetComponentInChildren<vp_FPCamera>();
		m.playerInput = rig.Player.GetComponent<vp_FPInput>();
		m.playerAnimator = an;
		m.teleportEfect = EngineHost.CreatePrefab("TeleportEffect");
		m.teleportEfect.AddComponent<DestroyAfter>().timeD = 3f;
		m.gateLocked = LevelKit13.Point(Wiring.Child(go, "Gate"), "gateLocked", 0f, 17f);
		// Path order: tension 7, checkpoint 3, gate 0, wave 1, checkpoint 4, checkpoint 5, end 6 (behind the bunker door at 45).
		int[] path = {7, 3, 0, 1, 4, 5}, secret = {2, 8, 9, 10, 11};
		GameObject[] t = new GameObject[41];
		for (int i = 0; i < path.Length; i++) t[path[i]] = LevelKit13.Trigger(go, path[i], 0f, 5f + 5f * i);
		t[6] = LevelKit13.Trigger(go, 6, 0f, 50f);
		foreach (int s in secret) t[s] = LevelKit13.Trigger(go, s, 20f, 5f * s);
		for (int i = 12; i < 40; i++) t[i] = Wiring.Child(go, "allGo" + i);
		t[40] = t[0];
		m.allGos = t;
		m.secrets = new[] {t[2], t[8], t[9], t[10], t[11]};
		m.endLevelTrigger = t[6];
		m.endBunkerDoor = LevelKit13.Door(go, "BunkerDoor", 0f, 45f);
		m.endBunkerDoor.isLocked = true;
		BaseEnemy[] camp1 = {LevelKit13.Enemy("ShooterSoldierAi", 12f, 20f), LevelKit13.Enemy("MeleeSoldierAi", 14f, 20f)};
		BaseEnemy[] camp2 = {LevelKit13.Enemy("ShooterSoldierAi", 12f, 35f), LevelKit13.Enemy("DogAi", 14f, 35f)};
		m.firstCampEnemies = new List<GameObject>();
		m.secondCampEnemies = new List<GameObject>();
		foreach (BaseEnemy e in camp1) m.firstCampEnemies.Add(e.gameObject);
		foreach (BaseEnemy e in camp2) m.secondCampEnemies.Add(e.gameObject);
		m.stageEnemies = new[] {camp1[0], camp1[1], camp2[0], camp2[1]};
		// The second camp wakes when the player passes its alarm.
		EnemyActivationTrigger alarm = Volume(go, "CampAlarm", 0f, 27.5f).AddComponent<EnemyActivationTrigger>();
		alarm.activationObjects = m.secondCampEnemies.ToArray();
		foreach (GameObject e in alarm.activationObjects) e.SetActive(false);
		m.wavesDatabase = new[] {LevelKit13.Wave(go, new[] {"ShooterSoldierAi", "MeleeSoldierAi", "DogAi"}, 20f, "OpenEndDoor")};
		// Wave 0 in two sub-waves: two enemies, then one.
		m.wavesDatabase[0].subWaves = new[] {2, 1};
		// A Jumper pad and a DeathTrigger pit to the left of the start.
		Volume(go, "Pit", -30f, 0f).AddComponent<DeathTrigger>();
		Jumper j = Volume(go, "JumpPad", -10f, 0f).AddComponent<Jumper>();
		j.force = new Vector3(0f, 1f, 0f);
		j.gameObject.AddComponent<AudioSource>();
		Wiring.Fill(go);
	}

	/// <summary>
	/// A trigger volume across the path like a LevelTrigger's, for the scene's other trigger scripts.
	/// </summary>
	public static GameObject Volume(GameObject parent, string name, float x, float z, bool active = true)
	{
		GameObject go = LevelKit13.Trigger(parent, 0, x, z, active);
		Object.DestroyImmediate(go.GetComponent<LevelTrigger>());
		go.name = name;
		return go;
	}
}
