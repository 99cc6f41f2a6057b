// Stand-in for UFPS (Ultimate FPS): vp_WeaponShooter / vp_FPWeaponShooter, fires the wielded weapon (rays or a projectile prefab).
using UnityEngine;

public class vp_WeaponShooter : vp_Component
{
	public float ProjectileFiringRate = 0.3f;		// seconds between shots while Attack is held
	public float ProjectileTapFiringRate = 0.1f;	// seconds between shots when Attack starts again
	public float ProjectileSpread = 0f;			// degrees
	public int ProjectileCount = 1;				// rays per shot (0: none, e.g. the energy gun)
	public float ProjectileRange = 100f;
	// set by the scene builder (not serialized, so nothing fills them with blanks):
	[System.NonSerialized]
	public GameObject ProjectilePrefab;			// when set, fired instead of rays (vp_Grenade, GrenadeGL)
	[System.NonSerialized]
	public Transform ProjectileSpawnPoint;		// default: 0.5 m in front of the camera
	public float RecoilPitch = 1f;				// degrees the view kicks up on ApplyRecoil

	Animation m_WeaponAnimation;
	float m_LastFire = -100f;

	public Animation WeaponAnimation
	{
		get
		{
			if (m_WeaponAnimation == null)
				m_WeaponAnimation = GetComponentInChildren<Animation>();
			if (m_WeaponAnimation == null)
				m_WeaponAnimation = gameObject.AddComponent<Animation>();
			return m_WeaponAnimation;
		}
	}

	// the camera the weapon hangs under
	protected Transform Cam { get { return transform.parent != null ? transform.parent : transform; } }


	protected virtual void OnStart_Attack()
	{
		TryFire(ProjectileTapFiringRate);
	}

	protected virtual void Update()
	{
		if (m_Player != null && m_Player.Attack.Active)
			TryFire(ProjectileFiringRate);
	}

	void TryFire(float rate)
	{
		if (Time.time < m_LastFire + rate || !m_Player.DepleteAmmo.Try())
			return;
		m_LastFire = Time.time;
		Fire();
	}

	protected virtual void Fire()
	{
		m_Player.FireActual.Send();
		Transform cam = Cam;
		if (ProjectilePrefab != null)
		{
			Vector3 pos = ProjectileSpawnPoint != null ? ProjectileSpawnPoint.position : cam.position + cam.forward * 0.5f;
			Object.Instantiate<GameObject>(ProjectilePrefab, pos, cam.rotation);
			return;
		}
		float damage = 1f;
		PlayerScript ps = PlayerScript.instance;
		int slot = ps != null ? System.Array.IndexOf(ps.WeaponShooters, this) : -1;
		if (slot >= 0)
			damage = ps.weapons[slot].damage * ps.currentDamageModifier;
		for (int i = 0; i < ProjectileCount; i++)
		{
			Vector3 dir = (cam.rotation * Quaternion.Euler(Random.Range(-ProjectileSpread, ProjectileSpread), Random.Range(-ProjectileSpread, ProjectileSpread), 0f)) * Vector3.forward;
			RaycastHit hit;
			if (!Hit(cam.position, dir, out hit))
				continue;
			Bodypart b = hit.collider.GetComponent<Bodypart>();
			if (b != null)
				b.OnStandartAttack(damage, hit.point, dir, Quaternion.LookRotation(dir));
			else if (hit.collider.GetComponent<ShieldCollider>() != null)
				hit.collider.gameObject.SendMessage("Damage", damage, SendMessageOptions.DontRequireReceiver);	// the shield alone, not its wielder above it
			else
				hit.collider.gameObject.SendMessageUpwards("Damage", damage, SendMessageOptions.DontRequireReceiver);
		}
	}

	// nearest hit that is neither the player nor a trigger (triggers with a Bodypart, a ShieldCollider or a boss's homing sphere count)
	bool Hit(Vector3 origin, Vector3 dir, out RaycastHit best)
	{
		best = default(RaycastHit);
		bool any = false;
		foreach (RaycastHit h in Physics.RaycastAll(origin, dir, ProjectileRange))
		{
			if (h.collider.CompareTag("Player") || (h.collider.isTrigger && h.collider.GetComponent<Bodypart>() == null && h.collider.GetComponent<ShieldCollider>() == null && h.collider.GetComponent<BossHomingEnergy>() == null))
				continue;
			if (!any || h.distance < best.distance)
				best = h;
			any = true;
		}
		return any;
	}

	public void ApplyRecoil()
	{
		vp_FPCamera c = Cam.GetComponent<vp_FPCamera>();
		if (c != null)
			c.Look(new Vector2(0f, RecoilPitch));
	}
}

public class vp_FPWeaponShooter : vp_WeaponShooter
{
}
