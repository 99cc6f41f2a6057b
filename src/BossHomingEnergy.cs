using UnityEngine;

/// <summary>
/// Homing sphere of HitlerBoss and skull of TheHermit: flies at the player, hurts on contact and
/// explodes. A player's bullet makes it explode too.
/// </summary>
public class BossHomingEnergy : MonoBehaviour {

	Transform tr;
	public float speed = 3f;
	public float damage = 10f;
	public GameObject explosion;
	bool exploded;

	void Start()
	{
		tr = transform;
	}

	void Update()
	{
		Vector3 target = PlayerScript.instance.tr.position + Vector3.up;
		tr.position = Vector3.MoveTowards(tr.position, target, speed * Time.deltaTime);

		if (Vector3.Distance(tr.position, target) < 0.8f)
		{
			PlayerScript.instance.gameObject.SendMessage("Damage", damage, SendMessageOptions.DontRequireReceiver);
			Explode();
		}
	}

	// Sent upwards by the player's bullets.
	public void Damage(float amount)
	{
		if (exploded)
			return;

		// Level 6 counts spheres blasted with the revolver for its achievement.
		Level6Manager level6 = LevelManagerBase.instance as Level6Manager;
		if (level6 && PlayerScript.instance.m_Player.CurrentWeaponID.Get() == 1)
			level6.EnergyBlastedWithPistol();

		Explode();
	}

	public void Explode()
	{
		if (exploded)
			return;

		exploded = true;
		if (explosion)
			Instantiate(explosion, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}
}
