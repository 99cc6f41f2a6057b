using UnityEngine;
using System.Collections;

public class EnergyProjectile : MonoBehaviour{
	public GameObject explosion;
	public float speed = 150;

	public Vector3 target;

	Transform tr;

	void Start(){
		tr = transform;
		// Start runs after the spawner has assigned target, so the projectile faces the aimed point.
		tr.LookAt (target);
	}

	void Update(){
		// Within 0.2 m it explodes once and stops moving. The object lingers 2 s before being
		// destroyed.
		if (Vector3.Distance (tr.position, target) > 0.2f) {
			tr.position = Vector3.MoveTowards (tr.position, target, speed * Time.deltaTime);
		} else {
			Instantiate (explosion, target, Quaternion.identity);
			StartCoroutine (WaitBeforeDestroy ());
			enabled = false;
		}
	}

	IEnumerator WaitBeforeDestroy(){
		yield return new WaitForSeconds (2.0f);
		Destroy (gameObject);
	}
}
