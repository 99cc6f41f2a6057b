/*
 * Deals 5 damage to the player once per second while the player stays inside this trigger; the
 * boss also clears the flag when phase 1 ends.
 */
using UnityEngine;

public class HitlerFloorFire : MonoBehaviour
{
	float lastFireDamage;

	/// <summary>
	/// Set and cleared by the trigger events below, and also cleared by the boss.
	/// </summary>
	public bool playerisHere = false;

	void Update()
	{
		if (playerisHere)
		{
			if (Time.time > lastFireDamage)
			{
				PlayerScript.instance.SendMessage("Damage", 5f);
				lastFireDamage = Time.time + 1;
			}
		}
	}


	void OnTriggerEnter(Collider col)
	{
		if (col.CompareTag("Player"))
		{
			playerisHere = true;
		}
	}

	void OnTriggerExit(Collider col)
	{
		if (col.CompareTag("Player"))
		{
			playerisHere = false;
		}
	}
}
