using UnityEngine;

/// <summary>
/// Hit zone on an enemy collider (tagged "Enemy"): passes its limb's share of each hit to the owning
/// enemy, paints the body decal and severs the limb when its own health runs out.
/// </summary>
public class Bodypart : MonoBehaviour {

	public BaseEnemy baseEnemy;
	public BaseEnemy.LimbType limbType = BaseEnemy.LimbType.upperBody;
	// Limb health; 0 means the limb cannot be severed by hits.
	public float currentHealth;
	// Inactive gib shown when the limb is severed.
	public GameObject decapitationPart;

	// Damage share per limb, in LimbType order: rightHand, leftHand, leg, head, upperBody, lowerBody.
	static readonly float[] limbShare = { 0.75f, 0.75f, 0.75f, 2.5f, 1f, 1f };

	void Awake()
	{
		if (!baseEnemy)
			baseEnemy = GetComponentInParent<BaseEnemy>();
	}

	public void OnStandartAttack(float damage, Vector3 point, Vector3 direction, Quaternion rotation)
	{
		if (!baseEnemy)
			return;

		bool shotgun = PlayerScript.instance.m_Player.CurrentWeaponID.Get() == 2;
		float amount = damage * limbShare[(int)limbType];

		if (!baseEnemy.isDead)
		{
			baseEnemy.deathType = shotgun ? DamageType.shotgun : DamageType.standart;
			baseEnemy.explosionPlace = point;
			// Set before the damage because EnemyDied reads it during Death; kept only if this hit killed.
			baseEnemy.headShotDeath = limbType == BaseEnemy.LimbType.head;
			baseEnemy.Damage(amount);
			if (!baseEnemy.isDead)
			{
				baseEnemy.headShotDeath = false;
				if (shotgun)
					baseEnemy.HeavyHitReaction(limbType);
				else
					baseEnemy.HitReaction(limbType);
			}
		}

		if (baseEnemy.createBodyDecals && baseEnemy.bodyRenderer && BloodDecalsManager.instance)
			BloodDecalsManager.instance.AddBodyDecal(shotgun ? 1 : 0, baseEnemy.enemyType, baseEnemy.bodyRenderer, baseEnemy.gameObject, transform.InverseTransformPoint(point), gameObject.name);

		if (currentHealth > 0)
		{
			currentHealth -= amount;
			if (currentHealth <= 0)
				Destroy(point, direction, rotation);
		}
	}

	/// <summary>
	/// Severs the limb: the gib is detached and shown, the limb itself shrinks to nothing.
	/// </summary>
	public void Destroy(Vector3 position, Vector3 direction, Quaternion rotation)
	{
		currentHealth = 0;

		if (decapitationPart)
		{
			// Found before activation: AutoAdjustMEatParts detaches its parent in Awake.
			AutoAdjustMEatParts[] meat = decapitationPart.GetComponentsInChildren<AutoAdjustMEatParts>(true);
			decapitationPart.transform.parent = null;
			decapitationPart.SetActive(true);
			for (int i = 0; i < meat.Length; i++)
				meat[i].Adjust(baseEnemy ? baseEnemy.tr : transform);

			Rigidbody rb = decapitationPart.GetComponentInChildren<Rigidbody>();
			if (rb)
				rb.AddForce(direction.normalized * 2f, ForceMode.Impulse);
		}

		transform.localScale = Vector3.zero;

		if (baseEnemy && !baseEnemy.isDead)
			baseEnemy.DecapitateReaction(limbType);
	}
}
