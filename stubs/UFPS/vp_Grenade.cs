// Stand-in for UFPS (Ultimate FPS): vp_Grenade, the thrown dynamite (ballistic flight, explodes on its fuse or on impact).
using UnityEngine;

public class vp_Grenade : MonoBehaviour
{
	public float LifeTime = 2f;		// fuse, seconds
	public float Speed = 15f;		// throw speed along the spawn rotation's forward
	public float Lift = 3f;			// extra upward speed
	public float Gravity = 9.81f;
	public GameObject Explosion;	// a prefab with vp_Explosion
	[System.NonSerialized]
	public bool Exploded;

	Vector3 m_Velocity;
	float m_ExplodeTime;

	protected virtual void Start()
	{
		if (PlayerScript.instance != null)
			PlayerScript.instance.lastGrenade = this;
		m_Velocity = transform.forward * Speed + Vector3.up * Lift;
		m_ExplodeTime = Time.time + LifeTime;
	}

	protected virtual void Update()
	{
		if (Exploded)
			return;
		float dt = Time.deltaTime;
		m_Velocity = m_Velocity + Vector3.down * (Gravity * dt);
		Vector3 step = m_Velocity * dt;
		RaycastHit hit;
		if (step.magnitude > 0f && Physics.Raycast(transform.position, step.normalized, out hit, step.magnitude) && !hit.collider.isTrigger && !hit.collider.CompareTag("Player"))
		{
			transform.position = hit.point;
			Explode();
			return;
		}
		transform.position = transform.position + step;
		if (Time.time >= m_ExplodeTime)
			Explode();
	}

	public void Explode()
	{
		if (Exploded)
			return;
		Exploded = true;
		if (Explosion)
			Instantiate(Explosion, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}
}
