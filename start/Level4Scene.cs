using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene 4: the Nazi camp and the bunker, along +z. Tension, checkpoint 1, the gate (checkpoint 4), checkpoint 2,
/// the first camp (off to the right, over 25 m from the start, so it does not see the intro), checkpoint 3, the second camp with a
/// drone, wave 0 with a rider on a Teethy (opens the bunker door, so it comes after every checkpoint and a continue meets it again),
/// the bunker door, the end inside the bunker behind it;
/// secrets off the path at x = 20, each with an energy core; ammo, health and armour along the path.
/// </summary>
public static class Level4Scene
{
	public static void Build()
	{
		LevelRig rig = LevelRig.Build();
		Level4Manager m = LevelKit.Manager<Level4Manager>(false, new[] {0f, 10f, 20f, 25f, 15f}, 47f, 4, 0, "levelSound0");
		GameObject go = m.gameObject;
		LevelKit.Cutscene(m, rig, 3f);
		m.gateLocked = LevelKit.Point(Wiring.Child(go, "Gate"), "gateLocked", 0f, 17f);
		// Path order: tension 7, checkpoint 3, gate 0, checkpoint 4, checkpoint 5, wave 1, end 6 (behind the bunker door at 45).
		GameObject[] t = LevelKit.Triggers(m, 41, new[] {7, 3, 0, 4, 5, 1}, new[] {2, 8, 9, 10, 11});
		t[6] = LevelKit.Trigger(go, 6, new Vector3(0f, 1f, 50f), 3f);
		for (int i = 12; i < 40; i++) t[i] = Wiring.Child(go, "allGo" + i);
		t[40] = t[0];
		m.allGos = t;
		m.endLevelTrigger = t[6];
		m.endBunkerDoor = LevelKit.Door(go, "BunkerDoor", 0f, 45f);
		m.endBunkerDoor.isLocked = true;
		// The bunker: walls beside the door's 4 m and behind the end, so the way in is through the door.
		LevelKit.Wall(go, -2.3f, 50f, 0.4f, 10f);
		LevelKit.Wall(go, 2.3f, 50f, 0.4f, 10f);
		LevelKit.Wall(go, 0f, 55.2f, 5f, 0.4f);
		BaseEnemy[] camp1 = {LevelKit.Enemy("ShooterSoldierAi", 18f, 22f), LevelKit.Enemy("MeleeSoldierAi", 20f, 22f)};
		BaseEnemy drone = LevelKit.Enemy("NaziDrone", 10f, 38f, y: 3f);
		((NaziDrone)drone).fightPositions = LevelKit.Points(go, "droneFight", 4, 38f, 10f, Vector3.up * 3f);
		BaseEnemy[] camp2 = {LevelKit.Enemy("ShooterSoldierAi", 12f, 35f), LevelKit.Enemy("DogAi", 14f, 35f), drone};
		m.firstCampEnemies = new List<GameObject>();
		m.secondCampEnemies = new List<GameObject>();
		foreach (BaseEnemy e in camp1) m.firstCampEnemies.Add(e.gameObject);
		foreach (BaseEnemy e in camp2) m.secondCampEnemies.Add(e.gameObject);
		m.stageEnemies = new[] {camp1[0], camp1[1], camp2[0], camp2[1], drone};
		// The second camp wakes when the player passes its alarm.
		EnemyActivationTrigger alarm = LevelKit.Volume(go, "CampAlarm", new Vector3(0f, 1f, 27.5f)).AddComponent<EnemyActivationTrigger>();
		alarm.activationObjects = m.secondCampEnemies.ToArray();
		foreach (GameObject e in alarm.activationObjects) e.SetActive(false);
		m.wavesDatabase = new[] {LevelKit.Wave(go, 30f, "OpenEndDoor", LevelKit.Prefabs("ShooterSoldierAi", "MeleeSoldierAi", "DogAi", "NaziRider"))};
		// Wave 0 in two sub-waves of two enemies.
		m.wavesDatabase[0].subWaves = new[] {2, 2};
		// A Jumper pad and a DeathTrigger pit to the left of the start.
		LevelKit.Volume(go, "Pit", new Vector3(-30f, 1f, 0f)).AddComponent<DeathTrigger>();
		Jumper j = LevelKit.Volume(go, "JumpPad", new Vector3(-10f, 1f, 0f)).AddComponent<Jumper>();
		j.force = new Vector3(0f, 1f, 0f);
		j.gameObject.AddComponent<AudioSource>();
		LevelKit.Cores(m);
		LevelKit.Ammo(go, 1, 12, 0f, 12f);
		LevelKit.Ammo(go, 0, 24, 0f, 18f);
		LevelKit.Ammo(go, 2, 4, 0f, 23f);
		LevelKit.Health(go, 0f, 22f);
		LevelKit.Ammo(go, 1, 12, 0f, 28f);
		LevelKit.Item(go, Pickup.PickupType.Armor, 0, 50, "+50 armor", 0f, 32f);
		Wiring.Fill(go);
	}
}
