using UnityEngine;
using System.Collections;

public class GrenadeLauncherHaste : SecondaryFireMode
{
	protected override void OnEnable()
	{
		base.OnEnable();
	}

	public bool CanStart_SecondaryAttack()
	{
		return Time.time > lastUse && !PlayerScript.instance.IsSecondaryFiring;
	}

	public void OnStart_SecondaryAttack()
	{
		StartCoroutine(Burst());
	}

	/// <summary>
	/// Fires 3 shots, or 4 with upgrade 1, 0.27 s apart at a 0.25 s firing rate. The launcher's own
	/// rates come back afterwards. Upgrade 0 takes 3 s off the cooldown (10 to 7).
	/// </summary>
	IEnumerator Burst()
	{
		vp_WeaponShooter ws = PlayerScript.instance.WeaponShooters[4];
		float rate = ws.ProjectileFiringRate;
		float tapRate = ws.ProjectileTapFiringRate;
		PlayerScript.instance.IsSecondaryFiring = true;
		ws.ProjectileFiringRate = 0.25f;
		ws.ProjectileTapFiringRate = 0.25f;
		PlayerScript.instance.wm.ActivateEffect(true, 1);

		for (int i = 0; i < (secondaryUpgrades[1] ? 4 : 3); i++)
		{
			yield return new WaitForSeconds(0.27f);
			if (!m_Player.Attack.TryStart(true))
				break;
		}
		InterfaceController.instance.StartCooldown(cooldown - (secondaryUpgrades[0] ? 3f : 0f), Color.red, true);
		ws.ProjectileFiringRate = rate;
		ws.ProjectileTapFiringRate = tapRate;
		lastUse = Time.time + cooldown - (secondaryUpgrades[0] ? 3f : 0f);
		yield return new WaitForSeconds(0.5f);
		PlayerScript.instance.IsSecondaryFiring = false;
		PlayerScript.instance.wm.ActivateEffect(false, 1);
	}

	public void OnStop_SecondaryAttack()
	{
	}
}
