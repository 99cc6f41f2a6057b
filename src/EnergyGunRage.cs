using UnityEngine;
using System.Collections.Generic;

public class EnergyGunRage : SecondaryFireMode
{
	public LineRenderer fireRay;
	bool firing;
	float nextTick;
	List<BaseEnemy> burnt = new List<BaseEnemy>();

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	public bool CanStart_SecondaryAttack()
	{
		return Time.time > lastUse && PlayerScript.instance.weapons[5].ammoTotal > 0;
	}

	public void OnStart_SecondaryAttack()
	{
		firing = true;
		burnt.Clear();
		if (fireRay)
			fireRay.enabled = true;
		PlayerScript.instance.IsSecondaryFiring = true;
		PlayerScript.instance.canIdlAnim = false;
		PlayerScript.instance.wm.ActivateEffect(true, 0);
	}

	/// <summary>
	/// While held, the ray reaches 30 units from the crosshair. Every 0.1 s it costs 3 energy, or 2
	/// with upgrade 0, and deals a tenth of the gun's damage, 1.5 times with upgrade 1, to the body
	/// part it touches. Each enemy is set on fire once per ray. Running dry ends the ray.
	/// </summary>
	void Update()
	{
		if (!firing)
			return;
		if (PlayerScript.instance.weapons[5].ammoTotal <= 0)
		{
			OnStop_SecondaryAttack();
			return;
		}

		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2));
		bool hasHit = Physics.Raycast(ray, out hit, 30f);

		if (fireRay)
		{
			fireRay.SetPosition(0, fireRay.transform.position);
			fireRay.SetPosition(1, hasHit ? hit.point : ray.origin + ray.direction * 30f);
		}

		if (Time.time < nextTick)
			return;
		nextTick = Time.time + 0.1f;
		PlayerScript.instance.weapons[5].ammoTotal = Mathf.Max(PlayerScript.instance.weapons[5].ammoTotal - (secondaryUpgrades[0] ? 2 : 3), 0);

		Bodypart b = hasHit ? hit.collider.GetComponent<Bodypart>() : null;
		if (b && b.baseEnemy)
		{
			b.OnStandartAttack(PlayerScript.instance.weapons[5].damage * 0.1f * (secondaryUpgrades[1] ? 1.5f : 1f) * PlayerScript.instance.currentDamageModifier, hit.point, ray.direction, Quaternion.identity);
			if (!burnt.Contains(b.baseEnemy))
			{
				burnt.Add(b.baseEnemy);
				b.baseEnemy.StartBurn();
			}
		}
	}

	/// <summary>
	/// Release, or running dry, ends the ray and starts the cooldown. A second call does nothing.
	/// </summary>
	public void OnStop_SecondaryAttack()
	{
		if (!firing)
			return;
		firing = false;
		if (fireRay)
			fireRay.enabled = false;
		lastUse = Time.time + cooldown;
		InterfaceController.instance.StartCooldown(cooldown, Color.red, true);
		PlayerScript.instance.IsSecondaryFiring = false;
		PlayerScript.instance.canIdlAnim = true;
		PlayerScript.instance.wm.ActivateEffect(false, 0);
	}
}
