/*
 * Single-use pickup collected by touching it. It refuses with a red HUD notice when the matching
 * stat is already full: health, armor, the selected weapon's ammo for Ammo and Weapon types, or
 * the level's energy at 600 or more. Otherwise it passes type, weapon index and ammoAmount to
 * PlayerScript.PickUp. It then hides its mesh and collider, plays the sound, shows the English or
 * Russian message and, a second later, deactivates or destroys itself.
 */
using UnityEngine;
using System.Collections;

public class Pickup : MonoBehaviour 
{
	public enum PickupType
	{
		Health,
		
		Ammo,
		
		Weapon,

        Armor,

        Energy,

        EnergyCore
	}

	/// <summary>
	/// (int)weaponType indexes PlayerScript.instance.weapons, so the enum order must match that
	/// array.
	/// </summary>
	public enum WeaponType
	{
		Revolver,
		
		Shotgun,

		Dynamite,

		Mp40,

		GrenadeLauncher,

        EnergyGun
	}
	
	public PickupType type;
	
	public WeaponType weaponType;

	public int ammoAmount;
	
	public AudioClip sound;
	
	public GameObject mesh;

	public string message;
	public string ruMessage;
	
	public bool destroyOnPick;

	/// <summary>
	/// Set false once collected; a refused touch leaves it true.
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
			if (type == PickupType.Health && PlayerScript.instance.m_Player.Health.Get() == PlayerScript.instance.m_Player.MaxHealth.Get())
			{
				PlayerScript.instance.OnMessage_HUDTextMessage(Localization.language == "English" ? "Health full" : "Здоровье максимум", Color.red);

				return;
			}
			else if (type == PickupType.Ammo || type == PickupType.Weapon)
			{
				// A Weapon pickup is refused as well when that weapon's ammo is full.
				if (PlayerScript.instance.weapons[(int) weaponType].ammoTotal == PlayerScript.instance.weapons[(int) weaponType].maxAmmo)
				{
					PlayerScript.instance.OnMessage_HUDTextMessage(Localization.language == "English" ? "Ammo full" : "Патроны максимум", Color.red);
					
					return;
				}
			}

            if (type == PickupType.Armor && PlayerScript.instance.m_Player.Armor.Get() == PlayerScript.instance.m_Player.MaxArmor.Get())
            {
                PlayerScript.instance.OnMessage_HUDTextMessage(Localization.language == "English" ? "Armor full" : "Броня макимум", Color.red);

                return;
            }

            if (type == PickupType.Energy && LevelManagerBase.instance.currentEnergy >= 600)
            {
                PlayerScript.instance.OnMessage_HUDTextMessage(Localization.language == "English" ? "Energy full" : "Энергия максимум", Color.red);

                return;
            }

            PlayerScript.instance.PickUp(type, (int)weaponType, ammoAmount);

			mesh.SetActive(false);

			// Disabling the collider stops repeat triggers during the one-second wait.
			GetComponent<Collider>().enabled = false;

			if (sound)
			{
					GetComponent<AudioSource>().PlayOneShot(sound);
			}
			// Any language other than English uses ruMessage.
			if (Localization.language == "English")
			{
				PlayerScript.instance.OnMessage_HUDTextMessage(message, Color.white);
			}
			else
			{
				PlayerScript.instance.OnMessage_HUDTextMessage(ruMessage, Color.white);
			}
			notPicked = false;

			// Deactivates after 1 s so the pickup sound can finish; with destroyOnPick it is destroyed
			// then instead, as deactivating would stop that coroutine.
			if (!destroyOnPick)
			{
				StartCoroutine(Deactivate());
			}
			else
			{
				StartCoroutine(DestroyTied());
			}
        }
	}

	private IEnumerator DestroyTied()
	{
		yield return new WaitForSeconds(1);

		Destroy(gameObject);
	}

	private IEnumerator Deactivate()
	{
		yield return new WaitForSeconds(1);
		
		gameObject.SetActive(false);
	}
}
