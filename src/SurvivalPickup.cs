/*
 * Respawning pickup for survival waves. It refuses, with an English red notice, when health, armor
 * or energy (600 or more) is full. Ammo pickups fill all six weapon slots with 999 each, and other
 * types pass type, weapon index and ammoAmount to PlayerScript.PickUp. The mesh and collider then
 * hide, and come back after 30 s or at the next WaveStarted, whichever comes first.
 */
using UnityEngine;
using System.Collections;

public class SurvivalPickup : MonoBehaviour 
{
	public Pickup.PickupType type;
	
	public Pickup.WeaponType weaponType;

	public int ammoAmount;
	
	public AudioClip sound;
	
	public GameObject mesh;

	public string message;
	public string ruMessage;
	
	public bool destroyOnPick;

	/// <summary>
	/// Handle of the pending Reactivate, kept so WaveStarted can cancel it.
	/// </summary>
	private Coroutine reactivation;

	/// <summary>
	/// Set false on first collection and never set back, even after a respawn.
	/// </summary>
	public bool notPicked = true;

	// Use this for initialization
	private void Start () 
	{
	}
	
	public void OnTriggerEnter (Collider col)
	{
		if (col.CompareTag("Player"))
		{
			if (type == Pickup.PickupType.Health && PlayerScript.instance.m_Player.Health.Get() == PlayerScript.instance.m_Player.MaxHealth.Get())
			{
				PlayerScript.instance.OnMessage_HUDTextMessage("Health full", Color.red);
				
				return;
			}

            if (type == Pickup.PickupType.Armor && PlayerScript.instance.m_Player.Armor.Get() == PlayerScript.instance.m_Player.MaxArmor.Get())
            {
                PlayerScript.instance.OnMessage_HUDTextMessage("Armor full", Color.red);

                return;
            }

            if (type == Pickup.PickupType.Energy && LevelManagerBase.instance.currentEnergy >= 600)
            {
                PlayerScript.instance.OnMessage_HUDTextMessage("Energy full", Color.red);

                return;
            }

            // Ammo ignores weaponType and ammoAmount and has no full-ammo check.
            if (type != Pickup.PickupType.Ammo)
            {
                PlayerScript.instance.PickUp(type, (int) weaponType, ammoAmount);
            }
            else
            {
                PlayerScript.instance.PickUp(type, 0, 999);
                PlayerScript.instance.PickUp(type, 1, 999);
                PlayerScript.instance.PickUp(type, 2, 999);
                PlayerScript.instance.PickUp(type, 3, 999);
                PlayerScript.instance.PickUp(type, 4, 999);
                PlayerScript.instance.PickUp(type, 5, 999);
            }
			
			mesh.SetActive(false);
			
			GetComponent<Collider>().enabled = false;
			
			if (sound)
			{
				GetComponent<AudioSource>().PlayOneShot(sound);
			}
			
			if (Localization.language == "English")
			{
				PlayerScript.instance.OnMessage_HUDTextMessage(message, Color.white);
			}
			else
			{
				PlayerScript.instance.OnMessage_HUDTextMessage(ruMessage, Color.white);
			}

			notPicked = false;
			
			// Collecting again restarts the 30 s timer, since the collider stays off until the
			// restore.
			reactivation = StartCoroutine(Reactivate());
		}
	}
	
	private IEnumerator Reactivate()
	{
		yield return new WaitForSeconds(30);

		mesh.SetActive(true);

		GetComponent<Collider>().enabled = true;
	}
	
	public void WaveStarted()
	{
		// Cancelling stops the pending timer from restoring the pickup again later in this wave.
		if (reactivation != null)
		{
			StopCoroutine(reactivation);
		}

		mesh.SetActive(true);
		
		GetComponent<Collider>().enabled = true;
	}
}
