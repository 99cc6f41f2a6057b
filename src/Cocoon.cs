/*
 * Breakable cocoon: each hit lowers health and spawns a blood cloud toward the player. At zero
 * health it bursts: it swaps to the broken mesh, throws debris, releases any InsectFlying it
 * holds, and removes itself after 15 s.
 */
using UnityEngine;
using System.Collections;

public class Cocoon : MonoBehaviour {
	[HideInInspector]
	public InsectFlying flyerIn;

	public GameObject[] debris;
	public GameObject originaMesh;
	public GameObject explosion;
	public GameObject destroyedMesh;
	public GameObject bloodCloud;
	public float currentHealth = 20;
	
	public Transform[] fighPositions;

	void Start () {
	
	}
	//game logic
	public void Damage(float amount){
		currentHealth -= amount;
		Vector3 pos=transform.position-Vector3.up*2.5f;
		// Blood spawns 1.2 units from a point 2.5 below the cocoon, in the direction of the
		// player's position raised by 1 unit.
		Instantiate(bloodCloud, pos+(PlayerScript.instance.tr.position+Vector3.up-pos).normalized*1.2f,Quaternion.identity);
		if(currentHealth <= 0){
			Burst();
		}
	}
	
	public void Burst(){
		GetComponent<Collider>().enabled = false;
		
		originaMesh.SetActive(false);
		destroyedMesh.SetActive(true);
		explosion.SetActive(true);
		
		for(int i = 0; i < debris.Length; i++){
			debris[i].SetActive(true);
			// Each debris piece is pushed from a point 2 units below the cocoon, with radius 3 and
			// an upward modifier of 1.
			debris[i].GetComponent<Rigidbody>().AddExplosionForce(15f, transform.position - Vector3.up * 2, 3f,1f,ForceMode.Impulse);
		}
		
		StartCoroutine(Destroy());
		
		if (flyerIn)
		{
			flyerIn.gameObject.SetActive(true);
			// Unparenting keeps the flyer alive when the cocoon object is destroyed 15 s later.
			flyerIn.tr.parent=null;
			flyerIn.anim.SetTrigger("Spawn");
			flyerIn.fightPositions=fighPositions;
		}
	}
	
	IEnumerator Destroy(){
		yield return new WaitForSeconds(15.0f);
		Destroy(gameObject);
	}
}
