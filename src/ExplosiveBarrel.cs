/*
 * Barrel that explodes on Damage by hiding its mesh and collider, spawning the explosion prefab
 * and releasing its debris into the scene. In scenes whose name starts with Survival the barrel is
 * kept, and WaveStarted shows it again.
 */
using UnityEngine;

public class ExplosiveBarrel : MonoBehaviour
{
    public GameObject[] desbris;

    public GameObject explosion;
    
    public void Damage(float amount)
    {
        GetComponentInChildren<MeshRenderer>().enabled = false;

        GetComponent<Collider>().enabled = false;

        Instantiate(explosion, transform.position, Quaternion.identity);

        for (int i = 0; i < desbris.Length; i++)
        {
            desbris[i].SetActive(true);

            // Unparenting lets the debris stay when the barrel is destroyed or hidden.
            desbris[i].transform.parent = null;
        }

        if (!Application.loadedLevelName.StartsWith("Survival"))
        {
            Destroy(gameObject);
        }
    }

    public void WaveStarted()
    {
        GetComponentInChildren<MeshRenderer>().enabled = true;
        
        GetComponent<Collider>().enabled = true;
    }
}
