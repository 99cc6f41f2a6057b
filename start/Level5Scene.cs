using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene 5: the lift descent. The lift stands at (8, y, -50), where Level5Manager puts it on a checkpoint load, and carries the
/// player down to its stops at the floors' heights (y -3.14, -34.67, -67.77 and -155.62, the heights the map's floor pages go by);
/// each floor runs along +z from the lift. Floor 1: tension, the first-floor enemies (then lift 0, back at the lift); floor 2: wave 0
/// behind door 0, checkpoint 2, wave 1 (a rocket flyer among it) behind door 1, barrier 1 (checkpoint 3), then lift 5; floor 3:
/// wave 2 behind doors 2-5, barrier 2 (checkpoint 4), then lift 7; the bottom: the music stop and the end. Floors 2 and 3 are shown
/// by occlusion zones; secrets at x = 20, each with an energy core; ammo, health, armour and a slow-motion pickup along the way.
/// </summary>
public static class Level5Scene
{
	static readonly float[] H = {-3.14f, -34.67f, -67.77f, -155.62f};

	public static void Build()
	{
		LevelRig rig = LevelRig.Build();
		Level5Manager m = LevelKit.Manager<Level5Manager>(false, new[] {-30f, -44f, -33f, -19f, -33f}, -40f, 3, 0, "levelSound0");
		GameObject go = m.gameObject;
		int[] floorOf = {0, 0, 1, 1, 2};
		for (int i = 0; i < 5; i++) m.checkpointPositions[i].position += Vector3.up * H[floorOf[i]];
		m.returnPosition.position += Vector3.up * H[3];
		// The ground is the bottom floor; floors 1-3 stop at the lift shaft (z -46).
		GameObject.Find("Ground").transform.position = new Vector3(0f, H[3] - 0.5f, 0f);
		for (int f = 0; f < 3; f++)
		{
			BoxCollider floor = Wiring.Add<BoxCollider>(go, "FloorGround" + (f + 1));
			floor.transform.position = new Vector3(0f, H[f] - 0.5f, -18f);
			floor.size = new Vector3(60f, 1f, 56f);
		}

		// Triggers by number: floor and z (the secrets, last five, 8 m wide at x = 20; the others across the floor's 60 m, so that no way
		// to a door passes beside its wave).
		int[] number = {11, 0, 1, 9, 2, 4, 5, 3, 6, 7, 10, 8, 12, 13, 14, 15};
		int[] floorAt = {0, 0, 1, 1, 1, 1, 1, 2, 2, 2, 3, 0, 1, 1, 2, 2};
		float[] z = {-25f, -50f, -40f, -33f, -26f, -19f, -50f, -40f, -33f, -50f, -38f, -20f, -30f, -20f, -30f, -20f};
		GameObject[] t = new GameObject[16];
		for (int i = 0; i < number.Length; i++)
			t[number[i]] = LevelKit.Trigger(go, number[i], new Vector3(i > 10 ? 20f : 0f, H[floorAt[i]] + 1f, z[i]), i > 10 ? 8f : 60f, System.Array.IndexOf(new[] {0, 5, 7, 10}, number[i]) < 0);
		m.secrets = new[] {t[8], t[12], t[13], t[14], t[15]};
		m.liftMoveTriggers = new[] {t[0], t[5], t[7]};
		m.endLevelTrigger = t[10];
		m.levelDoors = new Door[6];
		for (int i = 0; i < 6; i++)
		{
			m.levelDoors[i] = LevelKit.Door(go, "Door" + i, i < 3 ? 0f : -20f * (i - 2), i == 1 ? -23f : -37f);
			m.levelDoors[i].transform.position += Vector3.up * H[i == 0 || i == 1 ? 1 : 2];
		}
		// Walls beside the doors, across floors 2 and 3; round the floors (x -30..30, z -46..10) and the lift's shaft (x -2..18,
		// z -54..-46) from the bottom up, open only where the lift meets the floors, so that only the lift goes down.
		LevelKit.Beside(go, H[1], -37f, 30f, 0f);
		LevelKit.Beside(go, H[1], -23f, 30f, 0f);
		LevelKit.Beside(go, H[2], -37f, 30f, -20f, 0f);
		float[][] walls = {new[] {-30f, -18f, 0.4f, 56f}, new[] {30f, -18f, 0.4f, 56f}, new[] {0f, 10f, 60f, 0.4f}, new[] {-16f, -46f, 28f, 0.4f},
			new[] {24f, -46f, 12f, 0.4f}, new[] {-2f, -50f, 0.4f, 8f}, new[] {18f, -50f, 0.4f, 8f}, new[] {8f, -54f, 20f, 0.4f}};
		foreach (float[] w in walls) LevelKit.Wall(go, w[0], w[1], w[2], w[3], H[0] + 4f - H[3], H[3]);

		GameObject lift = Wiring.Child(go, "Lift");
		lift.transform.position = new Vector3(8f, H[0], -50f);
		BoxCollider deck = lift.AddComponent<BoxCollider>();
		deck.center = new Vector3(0f, -0.25f, 0f);
		deck.size = new Vector3(20f, 0.5f, 8f);
		m.LiftAnim = lift.AddComponent<Animator>();
		lift.AddComponent<LiftRide>().heights = H;
		m.liftSource = lift.AddComponent<AudioSource>();
		m.liftBarrier1 = Wiring.Add<Animator>(go, "LiftBarrier1");
		m.LiftBarrier2 = Wiring.Add<Animator>(go, "LiftBarrier2");
		m.liftBarriersSources = Wiring.Array<AudioSource>(m, "liftBarriersSources", 4);
		m.liftStart = AudioClip.Create("liftStart", 44100, 1, 44100, false);
		m.liftEnd = AudioClip.Create("liftEnd", 44100, 1, 44100, false);
		BaseEnemy[] first = {LevelKit.Enemy("ShooterSoldierAi", 12f, -15f, y: H[0]), LevelKit.Enemy("MeleeSoldierAi", 14f, -15f, y: H[0])};
		m.firstFloorEnemies = new List<GameObject> {first[0].gameObject, first[1].gameObject};
		m.stageEnemies = first;
		// allGos: 0-2 the lift triggers (on while the lift waits at a floor), 3-4 floors 2 and 3 (shown by their occlusion zones), 54 the bottom; then the triggers.
		GameObject[] all = LevelKit.Objects(go, "allGo", 55, true);
		all[0] = t[0]; all[1] = t[5]; all[2] = t[7];
		// A zone is a slab on its floor, round the player's feet, so that the shots flying over the floor do not end in it.
		for (int f = 3; f < 5; f++)
		{
			all[f] = Wiring.Child(go, "Floor" + (f - 1), false);
			ManualOcclusionZone zone = LevelKit.Volume(go, "Zone" + (f - 1), new Vector3(0f, H[f - 2] + 0.2f, -28f), 60f, 0.4f, 36f).AddComponent<ManualOcclusionZone>();
			zone.occludedGO = all[f];
		}
		m.allGos = all;
		LevelKit.Keep(m, t);
		m.wavesDatabase = new[] {
			Lower(LevelKit.Wave(go, -40f, "EndWave1", LevelKit.Prefabs("ShooterSoldierAi", "MeleeSoldierAi")), H[1]),
			Lower(LevelKit.Wave(go, -26f, "EndWave2", LevelKit.Prefabs("ShooterSoldierAi", "BruteSoldierAi", "ShooterRocketFlyer")), H[1]),
			Lower(LevelKit.Wave(go, -40f, "EndWave3", LevelKit.Prefabs("MeleeSoldierAi", "ShooterSoldierAi", "DogAi")), H[2]),
		};
		// The rock music stops on the way from the lift to the end.
		LevelKit.Volume(go, "MusicStop", new Vector3(0f, H[3] + 1f, -43f), 20f).AddComponent<stop_180>().rock_180_script = rig.Music.rockFast;
		LevelKit.Cores(m);
		LevelKit.Ammo(go, 0, 24, 0f, -44f, H[1]);
		LevelKit.Health(go, 0f, -35f, H[1]);
		LevelKit.Ammo(go, 1, 12, 0f, -30f, H[1]);
		LevelKit.Ammo(go, 2, 4, 0f, -21f, H[1]);
		LevelKit.Item(go, Pickup.PickupType.Armor, 0, 50, "+50 armor", 0f, -44f, H[2]);
		LevelKit.Ammo(go, 1, 12, 0f, -35f, H[2]);
		LevelKit.Health(go, 0f, -31f, H[2]);
		LevelKit.Slowmo(go, 3f, -42f, H[2]);
		LevelKit.Finish(rig, m);
	}

	/// <summary>
	/// The wave's spawn and fight positions put on the floor at height y.
	/// </summary>
	static Wave Lower(Wave w, float y)
	{
		foreach (Transform p in w.spawnPositions) p.position += Vector3.up * y;
		foreach (Transform p in w.fightPositions) p.position += Vector3.up * y;
		return w;
	}
}

/// <summary>
/// What the lift's animation did in the game: Animator "Position" n (set by Level5Manager) carries the lift down to heights[n]
/// in the time Level5Manager waits before its stop sound (20, 20 and 40 s); "jumping" (a checkpoint load) puts it there at once.
/// </summary>
public class LiftRide : MonoBehaviour
{
	public float[] heights;
	static readonly float[] legTime = {1f, 20f, 20f, 40f};

	void Update()
	{
		Animator a = GetComponent<Animator>();
		int n = a.GetInteger("Position");
		Vector3 p = transform.position;
		float speed = a.GetBool("jumping") ? float.PositiveInfinity : Mathf.Abs(heights[n] - heights[Mathf.Max(0, n - 1)]) / legTime[n];
		p.y = Mathf.MoveTowards(p.y, heights[n], speed * Time.deltaTime);
		transform.position = p;
	}
}
