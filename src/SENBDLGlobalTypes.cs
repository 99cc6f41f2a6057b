/*
 * Declares a serializable wave description, a weapon item record, callback delegate shapes taking
 * up to three arguments, and two event option enums.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public struct Wave
{
    public GameObject[] enemies;
    public int[] subWaves;
    public Transform[] spawnPositions;
    public float baseSpawnCooldown;
    public float startDelay;
    public string messageAfterCompleting;
    public List<BaseEnemy> currentEnemies;
    public Transform[] fightPositions;
    public int currentSubWave;
    public bool moveAfterTime;
    public bool randomSpawn;
}
/// <summary>
/// Lacks [System.Serializable], so Unity does not save these fields. Because it is a struct, an
/// assigned copy is independent and edits to it leave the original unchanged.
/// </summary>
public struct WeaponItem
{
    public string name;
    public bool have;
    public float damage;
    public int ammoTotal;
    public int maxAmmo;
    public int pumpLevel;
    public int secondaryType;
    public int ammoWaste;
    public float spread;
}
public delegate void vp_GlobalCallback();
/// <summary>
/// In the return-value variants, the result type R comes last, after the argument types.
/// </summary>
public delegate R vp_GlobalCallbackReturn<R>();
public delegate R vp_GlobalCallbackReturn<T, R>(T arg1);
public delegate R vp_GlobalCallbackReturn<T, U, R>(T arg1, U arg2);
public delegate R vp_GlobalCallbackReturn<T, U, V, R>(T arg1, U arg2, V arg3);
public delegate void vp_GlobalCallback<T>(T arg1);
public delegate void vp_GlobalCallback<T, U>(T arg1, U arg2);
public delegate void vp_GlobalCallback<T, U, V>(T arg1, U arg2, V arg3);
public enum vp_GlobalEventMode {
	DONT_REQUIRE_LISTENER,
	REQUIRE_LISTENER
}
/// <summary>
/// Each member is a separate bit, so options combine with bitwise OR; for example, RequireReceiver
/// | IncludeInactive is 6. No member is zero.
/// </summary>
public enum vp_TargetEventOptions {
	DontRequireReceiver = 1,
	RequireReceiver = 1 << 1, // 0x00000002
	IncludeInactive = 1 << 2, // 0x00000004
}
