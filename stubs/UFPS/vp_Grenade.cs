// Stand-in for UFPS (Ultimate FPS): vp_Grenade, the thrown dynamite (ballistic flight, explodes on its fuse or on impact).
using System.Collections.Generic;
using UnityEngine;

public class vp_Grenade : MonoBehaviour
{
	public float LifeTime = 2f;		// fuse, seconds
	public float Speed = 15f;		// throw speed along the spawn rotation's forward
	public float Lift = 3f;			// extra upward speed
	public float Gravity = 9.81f;
	public float Radius = 4f;
	public float Damage = 0f;		// 0: PlayerScript.weapons[2].damage x currentDamageModifier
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
		Vector3 pos = transform.position;
		float damage = Damage;
		PlayerScript ps = PlayerScript.instance;
		if (damage <= 0f)
			damage = ps != null ? ps.weapons[2].damage * ps.currentDamageModifier : 20f;
		List<BaseEnemy> hitEnemies = new List<BaseEnemy>();
		foreach (Collider c in Physics.OverlapSphere(pos, Radius))
		{
			if (c == null || c.CompareTag("Player"))
				continue;
			Bodypart b = c.GetComponent<Bodypart>();
			BaseEnemy e = b != null ? b.baseEnemy : c.GetComponent<BaseEnemy>();
			if (e != null)
			{
				if (hitEnemies.Contains(e))
					continue;
				hitEnemies.Add(e);
				e.deathType = DamageType.explosion;
				e.explosionPlace = pos;
				e.Damage(damage);
			}
			else if (b == null)
				c.gameObject.SendMessageUpwards("Damage", damage, SendMessageOptions.DontRequireReceiver);
		}
		Destroy(gameObject);
	}
}
