using UnityEngine;

/// <summary>
/// Works on every launcher grenade while enabled, with no button and no cooldown. GrenadeGL spawns
/// the SubdualGrenadeSlowZone after exploding, and the zone reads these upgrades itself.
/// </summary>
public class GrenadeLauncherSubdual : SecondaryFireMode
{
	protected override void OnEnable()
	{
		base.OnEnable();
	}
}
