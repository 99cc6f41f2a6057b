// Stand-in for UFPS (Ultimate FPS): vp_PlayerEventHandler, the player's events (with the game's additions).
//
// Assembling the player (scene builders):
//   GameObject "Player" (tag "Player"; a Collider if pickups/triggers must see it) with
//     vp_PlayerEventHandler, vp_FPController, vp_FPInput, vp_FPWeaponHandler, vp_FPPlayerDamageHandler, PlayerScript
//     (PlayerScript.m_Player = the handler, inputScript = the vp_FPInput, cameraTr = the camera, WeaponShooters = the 6 shooters;
//     PlayerScript also needs abilitiesAudio, abilitiesSounds (7), jumpSounds, hurtSounds, deathSound).
//   Child "Camera" (tag "MainCamera") with Camera + vp_FPCamera.
//   Six weapon GameObjects, children of the camera, in PlayerScript.weapons' order (Revolver, Shotgun, Dynamite, Mp40,
//     GrenadeLauncher, EnergyGun), each with vp_FPWeaponShooter + its fire modes (+ an Animation on the model, else one is added).
//     Dynamite: ProjectilePrefab = a prefab with vp_Grenade. Grenade launcher: ProjectilePrefab = a prefab with GrenadeGL
//     (ProjectilePrefab / ProjectileSpawnPoint are not serialized: set them in code). Others: ProjectileCount rays (shotgun: several).
//     Energy gun: ProjectileCount = 0 and an EnergyGunShooter (m_Player set) which fires on FireActual.
//   The weapon handler deactivates every weapon on Awake and activates the wielded one (SetWeapon, 1-based; StartWeapon).
using System;
using UnityEngine;

public class vp_PlayerEventHandler : vp_StateEventHandler
{
	[NonSerialized] public vp_Value<float> Health = new vp_Value<float>(), MaxHealth = new vp_Value<float>(), Armor = new vp_Value<float>(), MaxArmor = new vp_Value<float>();
	[NonSerialized] public vp_Value<int> CurrentWeaponIndex = new vp_Value<int>(), CurrentWeaponID = new vp_Value<int>(), CurrentWeaponClipCount = new vp_Value<int>(), CurrentWeaponAmmoCount = new vp_Value<int>();
	[NonSerialized] public vp_Value<bool> CurrentWeaponWielded = new vp_Value<bool>();
	[NonSerialized] public vp_Value<Vector3> Velocity = new vp_Value<Vector3>();
	[NonSerialized] public vp_Value<Vector2> Rotation = new vp_Value<Vector2>();
	[NonSerialized] public vp_Activity Attack = new vp_Activity(), SecondaryAttack = new vp_Activity(), Jump = new vp_Activity(), DoubleJump = new vp_Activity(), Dead = new vp_Activity(), Reload = new vp_Activity();
	[NonSerialized] public vp_Activity<int> SetWeapon = new vp_Activity<int>();
	[NonSerialized] public vp_Attempt SetPrevWeapon = new vp_Attempt(), SetNextWeapon = new vp_Attempt(), DepleteAmmo = new vp_Attempt();
	[NonSerialized] public vp_Message DryFire = new vp_Message(), FireActual = new vp_Message();
	[NonSerialized] public vp_Message<Vector3> ForceImpact = new vp_Message<Vector3>();
	[NonSerialized] public vp_Message<vp_DamageInfo> HUDDamageFlash = new vp_Message<vp_DamageInfo>();
	[NonSerialized] public vp_Message<string, Color> HUDTextMessage = new vp_Message<string, Color>();

	// the handler of the object 't' or of its nearest parent
	public static vp_PlayerEventHandler Find(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			vp_PlayerEventHandler h = t.GetComponent<vp_PlayerEventHandler>();
			if (h != null)
				return h;
		}
		return null;
	}
}
