using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Grenade launcher projectile: flies from the muzzle on a ballistic arc and explodes on the first
/// thing it hits or when the fuse runs out, hurting enemies and destructibles in the radius.
/// </summary>
public class GrenadeGL : MonoBehaviour {

	Transform tr;
	public float speed = 25f;
	public float damage = 60f;
	public float radius = 4f;
	public float fuseTime = 4f;
	public GameObject explosion;
	// Left behind while GrenadeLauncherSubdual is the enabled fire mode.
	public GameObject slowZone;

	Vector3 velocity;
	float fuseEnd;
	bool exploded;

	void Start()
	{
		tr = transform;
		velocity = tr.forward * speed;
		fuseEnd = Time.time + fuseTime;
		PlayerScript.instance.lastGrenadeLauncherGL = this;
	}

	void Update()
	{
		velocity += Physics.gravity * Time.deltaTime;
		Vector3 step = velocity * Time.deltaTime;

		RaycastHit hit;
		// The player's own collider does not stop the grenade.
		if (Physics.Raycast(tr.position, step, out hit, step.magnitude) && !hit.collider.isTrigger && !hit.collider.CompareTag("Player"))
		{
			Explode(hit.point);
			return;
		}

		tr.position += step;
		if (Time.time > fuseEnd)
			Explode(tr.position);
	}

	void Explode(Vector3 point)
	{
		if (exploded)
			return;

		exploded = true;
		if (explosion)
			Instantiate(explosion, point, Quaternion.identity);

		// Each enemy is damaged once, however many of its body parts are inside the radius.
		List<BaseEnemy> hitEnemies = new List<BaseEnemy>();
		Collider[] results = Physics.OverlapSphere(point, radius);
		for (int i = 0; i < results.Length; i++)
		{
			Bodypart b = results[i].GetComponent<Bodypart>();
			BaseEnemy enemy = b ? b.baseEnemy : results[i].GetComponent<BaseEnemy>();
			if (enemy)
			{
				if (!hitEnemies.Contains(enemy))
				{
					hitEnemies.Add(enemy);
					if (!enemy.isDead)
					{
						enemy.deathType = DamageType.explosion;
						enemy.explosionPlace = point;
						enemy.headShotDeath = false;
						enemy.Damage(damage);
					}
				}
			}
			else if (results[i].CompareTag("Destructible"))
			{
				results[i].SendMessage("Damage", damage, SendMessageOptions.DontRequireReceiver);
			}
		}

		if (slowZone && PlayerScript.instance.WeaponShooters[4].gameObject.GetComponent<GrenadeLauncherSubdual>().enabled)
			Instantiate(slowZone, point, Quaternion.identity);

		Destroy(gameObject);
	}
}
