/*
 * Destructible generator: the hit that brings health to zero or below plays the explosion, swaps
 * firstMesh for secondMesh, blows out the debris and reports number to levelManager.
 */
using UnityEngine;

public class Level6Generator : MonoBehaviour 
{
	public Level6Manager levelManager;

	public int number;

	public float health = 20;

	public GameObject explosion;

	public GameObject firstMesh;

	public GameObject secondMesh;

	public GameObject[] debris;

	// Use this for initialization
	private void Start() 
	{
	
	}

	public void Damage(float amount)
	{
		// Once health is gone, later hits do nothing, so the destruction runs only once.
		if (health > 0)
		{
			health -= amount;

			if (health <= 0)
			{
				explosion.SetActive(true);

				firstMesh.SetActive(false);

				secondMesh.SetActive(true);

				for (int i = 0; i < debris.Length; i++)
				{
					debris[i].SetActive(true);

					// Impulse of 15 from the generator's centre, with radius 3 and an upward
					// modifier of 1.
					debris[i].GetComponent<Rigidbody>().AddExplosionForce(15, transform.position, 3, 1f, ForceMode.Impulse);
				}

				levelManager.GeneratorDestoyed(number);
			}
		}
	}
}
