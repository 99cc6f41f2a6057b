using UnityEngine;
using System.Collections;

public class EnergyGunHaste : SecondaryFireMode
{
	public GameObject sphere;

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	public bool CanStart_SecondaryAttack()
	{
		return Time.time > lastUse;
	}

	/// <summary>
	/// Launches one slow SimpleProjectile along the view, 1 unit ahead of the camera. Each upgrade
	/// takes 2 s off the cooldown.
	/// </summary>
	public void OnStart_SecondaryAttack()
	{
		Transform cam = PlayerScript.instance.cameraTr;
		Instantiate(sphere, cam.position + cam.forward, cam.rotation);
		float cd = cooldown - (secondaryUpgrades[0] ? 2f : 0f) - (secondaryUpgrades[1] ? 2f : 0f);
		lastUse = Time.time + cd;
		InterfaceController.instance.StartCooldown(cd, Color.red, true);
		PlayerScript.instance.WeaponShooters[5].ApplyRecoil();
		PlayerScript.instance.wm.ActivateEffect(true, 1);
		StartCoroutine(Delay());
	}

	IEnumerator Delay()
	{
		yield return new WaitForSeconds(1f);
		PlayerScript.instance.wm.ActivateEffect(false, 1);
	}

	public void OnStop_SecondaryAttack()
	{
	}
}
