using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene 5: the lift descent, its floors laid out one after another along +z (pieces from LevelKit13); a lift ride is
/// standing in the lift trigger until the stop. Floor 1: tension, the first-floor enemies, lift 0; floor 2: wave 0 behind
/// door 0, checkpoint 2, wave 1 behind door 1, barrier 1 (checkpoint 3), lift 5; floor 3: wave 2 behind doors 2-5,
/// barrier 2 (checkpoint 4), lift 7; the bottom: the end. Floors 2 and 3 are shown by occlusion zones; secrets at x = 20.
/// </summary>
public static class Level5Scene
{
	public static void Build()
	{
		LevelRig rig = LevelRig.Build();
		Level5Manager m = LevelKit13.Manager<Level5Manager>(new[] {0f, 15f, 30f, 45f, 65f}, 80f, 3, 1);
		GameObject go = m.gameObject;
		int[] path = {11, 0, 1, 9, 2, 4, 5, 3, 6, 7, 10}, secret = {8, 12, 13, 14, 15};
		GameObject[] t = new GameObject[16];
		for (int i = 0; i < path.Length; i++) t[path[i]] = LevelKit13.Trigger(go, path[i], 0f, 5f + 7f * i, System.Array.IndexOf(new[] {0, 5, 7, 10}, path[i]) < 0);
		foreach (int s in secret) t[s] = LevelKit13.Trigger(go, s, 20f, 5f * s);
		m.secrets = new[] {t[8], t[12], t[13], t[14], t[15]};
		m.liftMoveTriggers = new[] {t[0], t[5], t[7]};
		m.endLevelTrigger = t[10];
		m.levelDoors = new Door[6];
		for (int i = 0; i < 6; i++) m.levelDoors[i] = LevelKit13.Door(go, "Door" + i, i < 3 ? 0f : -20f * (i - 2), i < 2 ? 22f + 14f * i : 57.5f);
		GameObject lift = Wiring.Child(go, "Lift");
		m.LiftAnim = lift.AddComponent<Animator>();
		m.liftSource = lift.AddComponent<AudioSource>();
		m.liftBarrier1 = Wiring.Add<Animator>(go, "LiftBarrier1");
		m.LiftBarrier2 = Wiring.Add<Animator>(go, "LiftBarrier2");
		m.liftBarriersSources = Wiring.Array<AudioSource>(m, "liftBarriersSources", 4);
		m.liftStart = AudioClip.Create("liftStart", 44100, 1, 44100, false);
		m.liftEnd = AudioClip.Create("liftEnd", 44100, 1, 44100, false);
		BaseEnemy[] first = {LevelKit13.Enemy("ShooterSoldierAi", 12f, 8f), LevelKit13.Enemy("MeleeSoldierAi", 14f, 8f)};
		m.firstFloorEnemies = new List<GameObject> {first[0].gameObject, first[1].gameObject};
		m.stageEnemies = first;
		// allGos: 0-2 the lift triggers (on while the lift waits at a floor), 3-4 floors 2 and 3 (shown by their occlusion zones), 54 the bottom.
		GameObject[] all = LevelKit13.Objects(go, "allGo", 55, true);
		all[0] = t[0]; all[1] = t[5]; all[2] = t[7];
		for (int f = 3; f < 5; f++)
		{
			all[f] = Wiring.Child(go, "Floor" + (f - 1), false);
			ManualOcclusionZone z = Level4Scene.Volume(go, "Zone" + (f - 1), 0f, f == 3 ? 26f : 61f).AddComponent<ManualOcclusionZone>();
			z.GetComponent<BoxCollider>().size = new Vector3(8f, 4f, 20f);
			z.occludedGO = all[f];
		}
		m.allGos = all;
		m.wavesDatabase = new[] {
			LevelKit13.Wave(go, new[] {"ShooterSoldierAi", "MeleeSoldierAi"}, 20f, "EndWave1"),
			LevelKit13.Wave(go, new[] {"ShooterSoldierAi", "BruteSoldierAi"}, 33f, "EndWave2"),
			LevelKit13.Wave(go, new[] {"MeleeSoldierAi", "ShooterSoldierAi", "DogAi"}, 54f, "EndWave3"),
		};
		Wiring.Fill(go);
	}
}
