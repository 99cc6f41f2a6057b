using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Works on every thrown dynamite while enabled, with no button and no cooldown. Once the dynamite
/// is gone (exploded), a fire burns where it last was.
/// </summary>
public class DynamiteRage : SecondaryFireMode
{
	public GameObject fire;
	vp_Grenade watched;

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	void Update()
	{
		vp_Grenade g = PlayerScript.instance.lastGrenade;
		if (g && g != watched)
		{
			watched = g;
			// Runs on the player, so switching away from the dynamite does not put the fire out.
			PlayerScript.instance.StartCoroutine(Fire(g));
		}
	}

	/// <summary>
	/// Radius 4, or 6 with upgrade 0. It lasts 8 s, or 12 s with upgrade 1. Every 0.25 s enemies
	/// newly inside start burning, each once per fire.
	/// </summary>
	IEnumerator Fire(vp_Grenade g)
	{
		Vector3 pos = g.transform.position;
		while (g)
		{
			pos = g.transform.position;
			yield return null;
		}

		float duration = secondaryUpgrades[1] ? 12f : 8f;
		float end = Time.time + duration;
		if (fire)
			Destroy(Instantiate(fire, pos, Quaternion.identity), duration);

		List<BaseEnemy> alreadyHit = new List<BaseEnemy>();
		while (Time.time < end)
		{
			Collider[] results = Physics.OverlapSphere(pos, secondaryUpgrades[0] ? 6f : 4f);
			for (int i = 0; i < results.Length; i++)
			{
				Bodypart b = results[i].GetComponent<Bodypart>();
				BaseEnemy enemy = b ? b.baseEnemy : results[i].GetComponent<BaseEnemy>();
				if (enemy && !alreadyHit.Contains(enemy))
				{
					alreadyHit.Add(enemy);
					enemy.StartBurn();
				}
			}
			yield return new WaitForSeconds(0.25f);
		}
	}
}
