/*
 * A breakable shield that counts down health on Damage. Once health reaches zero or below, it
 * sends its wielder a ShieldBroke message, releases its debris pieces and deactivates itself.
 */
using UnityEngine;

public class ShieldCollider : MonoBehaviour
{
    public BaseEnemy wielder;
    public GameObject[] debris;
    public float health = 10;
    public void Damage(float damage){

        health -= damage;

        if (health <= 0)
        {
            if (wielder)
            {
                wielder.SendMessage("ShieldBroke", SendMessageOptions.DontRequireReceiver);
            }
            for (int i = 0; i < debris.Length; i++)
            {
                debris[i].SetActive(true);
                debris[i].transform.parent = null;
                Rigidbody r = debris[i].GetComponent<Rigidbody>();
                if (r)
                {
                    // Each debris rigidbody gets an impulse of 2 pushing out from the shield's
                    // centre, within radius 1.
                    r.AddExplosionForce(2f, transform.position, 1, 0, ForceMode.Impulse);
                }
            }
            gameObject.SetActive(false);
        }
    }
}
