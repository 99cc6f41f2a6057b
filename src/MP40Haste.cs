/*
 * Secondary fire for the MP40: a press runs a coroutine that fires a spaced burst of projectiles
 * at whatever the crosshair points at. When the burst ends, it pushes the next allowed use past a
 * cooldown.
 */
using UnityEngine;
using System.Collections;

public class MP40Haste : SecondaryFireMode
{
	public GameObject projectile;
	public Transform spawnPoint;

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	public bool CanStart_SecondaryAttack()
	{
		// lastUse holds the earliest time of the next use. IsSecondaryFiring blocks a second start
		// mid-volley, before lastUse has moved.
		return Time.time > lastUse && !PlayerScript.instance.IsSecondaryFiring;
	}

	public void OnStart_SecondaryAttack()
	{
		StartCoroutine(Volley());
	}

	/// <summary>
	/// Fires 6 EnergyProjectiles, or 7 with upgrade 1, 0.1 s apart, each aimed a little around the
	/// crosshair. Upgrade 0 takes 2 s off the cooldown (6 to 4), counted after the volley.
	/// </summary>
	IEnumerator Volley()
	{
		PlayerScript.instance.IsSecondaryFiring = true;
		PlayerScript.instance.wm.ActivateEffect(true, 1);
		Transform cam = PlayerScript.instance.cameraTr;

		for (int i = 0; i < (secondaryUpgrades[1] ? 7 : 6); i++)
		{
			Vector3 dir = cam.forward + Random.insideUnitSphere * 0.05f;
			GameObject p = Instantiate(projectile, spawnPoint ? spawnPoint.position : cam.position + cam.forward, cam.rotation) as GameObject;
			RaycastHit hit;
			// The target is the first hit within 100 units along the jittered ray, or else the
			// point 100 units out along it.
			p.GetComponent<EnergyProjectile>().target = Physics.Raycast(cam.position, dir, out hit, 100f) ? hit.point : cam.position + dir.normalized * 100f;
			PlayerScript.instance.WeaponShooters[3].ApplyRecoil();
			yield return new WaitForSeconds(0.1f);
		}

		// This is set after the loop, so the gap from the press is the cooldown plus 0.6 s of
		// waits (0.7 s with upgrade 1).
		lastUse = Time.time + cooldown - (secondaryUpgrades[0] ? 2f : 0f);
		InterfaceController.instance.StartCooldown(cooldown - (secondaryUpgrades[0] ? 2f : 0f), Color.red, true);
		PlayerScript.instance.IsSecondaryFiring = false;
		PlayerScript.instance.wm.ActivateEffect(false, 1);
	}

	public void OnStop_SecondaryAttack()
	{
	}
}
