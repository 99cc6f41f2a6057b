using UnityEngine;

/// <summary>
/// Grenade launcher projectile: flies from the muzzle on a ballistic arc and explodes on the first
/// thing it hits or when the fuse runs out; its explosion prefab does the harm.
/// </summary>
public class GrenadeGL : MonoBehaviour {

	Transform tr;
	public float speed = 25f;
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

		if (slowZone && PlayerScript.instance.WeaponShooters[4].gameObject.GetComponent<GrenadeLauncherSubdual>().enabled)
			Instantiate(slowZone, point, Quaternion.identity);

		Destroy(gameObject);
	}
}
