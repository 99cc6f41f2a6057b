/*
 * Fires the energy weapon. When the fire message arrives and the player's current weapon ID is 6,
 * it spawns the projectile at a spawn point and plays the muzzle particles. It then aims the
 * projectile at where a 100 unit ray from the player camera hits, or at the point 100 units ahead
 * if the ray hits nothing. OnEnable and OnDisable register and unregister the component with the
 * player event handler.
 */
using UnityEngine;

public class EnergyGunShooter : MonoBehaviour{
	
	public vp_PlayerEventHandler m_Player;

	public GameObject projectile;
	public ParticleSystem muzzle;
	public Transform spawnPoint;

	// Use this for initialization
	void Start () {
	
	}

	protected virtual void OnEnable()
	{
		if (m_Player != null)
			m_Player.Register(this);
	}


	// clears the player assignment
	protected virtual void OnDisable()
	{
		if (m_Player != null)
			m_Player.Unregister(this);
	}
	public void OnMessage_FireActual()
	{
		if (m_Player.CurrentWeaponID.Get () == 6) {
			GameObject fireball = null;
			// The spawn point and muzzle are looked up under the child "EnergyGun(Clone)" only
			// when unassigned, then kept in the fields.
			if (!spawnPoint) {
				spawnPoint = transform.Find ("EnergyGun(Clone)").Find ("spawn");
			}
			if (!muzzle) {
				muzzle = transform.Find ("EnergyGun(Clone)").Find ("Explosion").GetComponent<ParticleSystem> ();
			}
			fireball = (GameObject)vp_Utility.Instantiate (projectile, spawnPoint.position, spawnPoint.rotation);
			muzzle.Play ();
			EnergyProjectile ep = fireball.GetComponent<EnergyProjectile> ();
			RaycastHit hit;
			if (Physics.Raycast (PlayerScript.instance.cameraTr.position, PlayerScript.instance.cameraTr.forward, out hit, 100f)) {
				ep.target = hit.point;
			} else {
				ep.target = PlayerScript.instance.cameraTr.position + PlayerScript.instance.cameraTr.forward.normalized * 100f;
			}
		}
	}
}
