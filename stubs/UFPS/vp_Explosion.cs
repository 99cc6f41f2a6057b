// Stand-in for UFPS (Ultimate FPS): vp_Explosion, the explosion prefab's component that hurts what is around it when it appears.
using System.Collections.Generic;
using UnityEngine;

public class vp_Explosion : MonoBehaviour
{
	public float Radius = 4f;
	public float Damage = 20f;
	public int WeaponSlot = -1;		// >= 0: the damage is PlayerScript.weapons[WeaponSlot].damage x currentDamageModifier (pumping and rage count)

	void Start()
	{
		Vector3 pos = transform.position;
		PlayerScript ps = PlayerScript.instance;
		float damage = WeaponSlot >= 0 && ps != null ? ps.weapons[WeaponSlot].damage * ps.currentDamageModifier : Damage;
		// Each enemy is damaged once, however many of its body parts are inside the radius.
		List<BaseEnemy> hitEnemies = new List<BaseEnemy>();
		foreach (Collider c in Physics.OverlapSphere(pos, Radius))
		{
			if (c.CompareTag("Player"))
				continue;
			Bodypart b = c.GetComponent<Bodypart>();
			BaseEnemy e = b ? b.baseEnemy : c.GetComponentInParent<BaseEnemy>();
			if (c.GetComponent<ShieldCollider>())
				c.gameObject.SendMessage("Damage", damage, SendMessageOptions.DontRequireReceiver);	// the shield alone, not its wielder above it
			else if (!e)
				c.gameObject.SendMessageUpwards("Damage", damage, SendMessageOptions.DontRequireReceiver);
			else if (!e.isDead && !hitEnemies.Contains(e))
			{
				hitEnemies.Add(e);
				e.deathType = DamageType.explosion;
				e.explosionPlace = pos;
				e.headShotDeath = false;
				e.Damage(damage);
			}
		}
	}
}
