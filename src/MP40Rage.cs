using UnityEngine;
using System.Collections;

public class MP40Rage : SecondaryFireMode
{
	protected override void OnEnable()
	{
		base.OnEnable();
	}

	public bool CanStart_SecondaryAttack()
	{
		return Time.time > lastUse;
	}

	/// <summary>
	/// Damage is doubled for 6 s, or 9 s with upgrade 1. The cooldown, 3 s shorter with upgrade 0
	/// (10 to 7), counts from the end of the rage, so lastUse and the bar cover both.
	/// </summary>
	public void OnStart_SecondaryAttack()
	{
		float duration = secondaryUpgrades[1] ? 9f : 6f;
		lastUse = Time.time + duration + cooldown - (secondaryUpgrades[0] ? 3f : 0f);
		InterfaceController.instance.StartCooldown(lastUse - Time.time, Color.red, true);
		PlayerScript.instance.wm.ActivateEffect(true, 0);
		// Runs on the player, so a weapon switch cannot skip the divide paired with the multiply.
		PlayerScript.instance.StartCoroutine(Rage(duration));
	}

	IEnumerator Rage(float duration)
	{
		PlayerScript.instance.currentDamageModifier *= 2f;
		yield return new WaitForSeconds(duration);
		PlayerScript.instance.currentDamageModifier /= 2f;
		PlayerScript.instance.wm.ActivateEffect(false, 0);
	}

	public void OnStop_SecondaryAttack()
	{
	}
}
