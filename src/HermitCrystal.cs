/*
 * A breakable crystal: hits subtract health and spawn an effect, and at zero health it calls
 * DestroyCrystal on its hermit, releases its debris into the scene and destroys itself.
 */
using UnityEngine;

public class HermitCrystal : MonoBehaviour
{
    public float health;
    public GameObject[] debris;
    public TheHermit hermit;
    public GameObject hitEffect;
    public Transform centerPos;
    public GameObject activateParticle;


    void Start()
    {
        
    }

    public void Damage(float amount)
    {
        health -= amount;

        // Hit effects scatter up to 2 units from centerPos on each axis.
        Instantiate(hitEffect, centerPos.position + new Vector3(UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-2f, 2f)), Quaternion.identity);

        if (health <= 0f)
        {
            hermit.DestroyCrystal();
            for (int i = 0; i < debris.Length; i++)
            {
                debris[i].SetActive(true);
                // Unparenting keeps the debris in the scene when this object is destroyed.
                debris[i].transform.parent = null;
            }

            Destroy(gameObject);
        }
    }


    /// <summary>
    /// Enables the collider and the activation effect.
    /// </summary>
    public void Activate()
    {
        GetComponent<Collider>().enabled = true;
        activateParticle.SetActive(true);
    }
}
