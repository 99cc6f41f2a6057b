using UnityEngine;
using System.Collections;

public class MP40Subdual : SecondaryFireMode
{
	float slowUntil;

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	public bool CanStart_SecondaryAttack()
	{
		return Time.time > lastUse;
	}

	/// <summary>
	/// For 6 s, or 9 s with upgrade 1, every shot slows what it hits. The cooldown, 3 s shorter
	/// with upgrade 0 (10 to 7), counts from the end of the effect.
	/// </summary>
	public void OnStart_SecondaryAttack()
	{
		float duration = secondaryUpgrades[1] ? 9f : 6f;
		slowUntil = Time.time + duration;
		lastUse = slowUntil + cooldown - (secondaryUpgrades[0] ? 3f : 0f);
		InterfaceController.instance.StartCooldown(lastUse - Time.time, Color.red, true);
		PlayerScript.instance.abilitiesAudio.PlayOneShot(PlayerScript.instance.abilitiesSounds[1]);
		PlayerScript.instance.wm.ActivateEffect(true, 2);
		StartCoroutine(Delay(duration));
	}

	IEnumerator Delay(float duration)
	{
		yield return new WaitForSeconds(duration);
		PlayerScript.instance.wm.ActivateEffect(false, 2);
	}

	/// <summary>
	/// UFPS sends this for each shot while the mode is registered. The enemy under the crosshair
	/// is slowed for 2 s, like in the grenade slow zone.
	/// </summary>
	public void OnMessage_FireActual()
	{
		if (Time.time > slowUntil)
			return;

		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2));
		if (Physics.Raycast(ray, out hit, 100))
			hit.collider.gameObject.SendMessageUpwards("SubdualSlow", 2f, SendMessageOptions.DontRequireReceiver);
	}

	public void OnStop_SecondaryAttack()
	{
	}
}
