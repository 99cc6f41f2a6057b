using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene 5: the lift descent, its floors laid out one after another along +z; a lift ride is
/// standing in the lift trigger until the stop. Floor 1: tension, the first-floor enemies, lift 0; floor 2: wave 0 behind
/// door 0, checkpoint 2, wave 1 behind door 1, barrier 1 (checkpoint 3), lift 5; floor 3: wave 2 behind doors 2-5,
/// barrier 2 (checkpoint 4), lift 7; the bottom: the end. Floors 2 and 3 are shown by occlusion zones; secrets at x = 20.
/// </summary>
public static class Level5Scene
{
	public static void Build()
	{
		LevelRig rig = LevelRig.Build();
		Level5Manager m = LevelKit.Manager<Level5Manager>(false, new[] {0f, 15f, 30f, 45f, 65f}, 77f, 3, 0, "levelSound0");
		GameObject go = m.gameObject;
		GameObject[] t = LevelKit.Triggers(m, 16, new[] {11, 0, 1, 9, 2, 4, 5, 3, 6, 7, 10}, new[] {8, 12, 13, 14, 15}, step: 7f, off: new[] {0, 5, 7, 10});
		m.liftMoveTriggers = new[] {t[0], t[5], t[7]};
		m.endLevelTrigger = t[10];
		m.levelDoors = new Door[6];
		for (int i = 0; i < 6; i++) m.levelDoors[i] = LevelKit.Door(go, "Door" + i, i < 3 ? 0f : -20f * (i - 2), i < 2 ? 22f + 14f * i : 57.5f);
		GameObject lift = Wiring.Child(go, "Lift");
		m.LiftAnim = lift.AddComponent<Animator>();
		m.liftSource = lift.AddComponent<AudioSource>();
		m.liftBarrier1 = Wiring.Add<Animator>(go, "LiftBarrier1");
		m.LiftBarrier2 = Wiring.Add<Animator>(go, "LiftBarrier2");
		m.liftBarriersSources = Wiring.Array<AudioSource>(m, "liftBarriersSources", 4);
		m.liftStart = AudioClip.Create("liftStart", 44100, 1, 44100, false);
		m.liftEnd = AudioClip.Create("liftEnd", 44100, 1, 44100, false);
		BaseEnemy[] first = {LevelKit.Enemy("ShooterSoldierAi", 12f, 8f), LevelKit.Enemy("MeleeSoldierAi", 14f, 8f)};
		m.firstFloorEnemies = new List<GameObject> {first[0].gameObject, first[1].gameObject};
		m.stageEnemies = first;
		// allGos: 0-2 the lift triggers (on while the lift waits at a floor), 3-4 floors 2 and 3 (shown by their occlusion zones), 54 the bottom.
		GameObject[] all = LevelKit.Objects(go, "allGo", 55, true);
		all[0] = t[0]; all[1] = t[5]; all[2] = t[7];
		for (int f = 3; f < 5; f++)
		{
			all[f] = Wiring.Child(go, "Floor" + (f - 1), false);
			ManualOcclusionZone z = LevelKit.Volume(go, "Zone" + (f - 1), new Vector3(0f, 1f, f == 3 ? 26f : 61f), 8f, 4f, 20f).AddComponent<ManualOcclusionZone>();
			z.occludedGO = all[f];
		}
		m.allGos = all;
		m.wavesDatabase = new[] {
			LevelKit.Wave(go, 20f, "EndWave1", LevelKit.Prefabs("ShooterSoldierAi", "MeleeSoldierAi")),
			LevelKit.Wave(go, 33f, "EndWave2", LevelKit.Prefabs("ShooterSoldierAi", "BruteSoldierAi")),
			LevelKit.Wave(go, 54f, "EndWave3", LevelKit.Prefabs("MeleeSoldierAi", "ShooterSoldierAi", "DogAi")),
		};
		Wiring.Fill(go);
	}
}
