/*
 * Damages the player when this trigger touches a collider tagged Player, at most once every 0.5 s,
 * naming the parent enemy's transform as the source.
 */
using UnityEngine;

public class SpearCollider : MonoBehaviour {

    public BaseEnemy parent;
    float lastDamage = 0f;
    public float damage = 8f;

	void Start () {
	}

    public void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Player"))
        {
            if (Time.time > lastDamage)
            {
                PlayerScript.instance.gameObject.SendMessage("Damage", new vp_DamageInfo(damage, parent.tr, vp_DamageInfo.DamageType.Unknown), SendMessageOptions.DontRequireReceiver);
                lastDamage = Time.time + 0.5f;
            }
        }
    }
}
