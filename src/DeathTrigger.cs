/*
 * Kills the player at once when an object tagged Player enters this trigger.
 */
using UnityEngine;

public class DeathTrigger : MonoBehaviour {

	void Start () {
	
	}

	public void OnTriggerEnter(Collider col){
		if (col.CompareTag("Player")) {
			PlayerScript.instance.m_Player.Dead.Start (0.0f);
		}
	}

}
