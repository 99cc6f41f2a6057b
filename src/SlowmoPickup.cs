/*
 * Slow-motion pickup: player contact calls PlayerScript.StartTimeSlow, hides the mesh and
 * collider, plays the sound and shows the English or Russian message. With isDeactivating the
 * GameObject turns off after 1 s. WaveStarted shows the mesh and collider again.
 */
using UnityEngine;
using System.Collections;

public class SlowmoPickup : MonoBehaviour 
{
	public AudioClip sound;
	
	public GameObject mesh;

	public string message;
	public string ruMessage;

	public bool isDeactivating;

	// Use this for initialization
	private void Start () 
	{
	}
	
	public void OnTriggerEnter (Collider col)
	{
		if (col.CompareTag("Player"))
		{
            PlayerScript.instance.StartTimeSlow();

			mesh.SetActive(false);
			
			GetComponent<Collider>().enabled = false;
			
			if (sound)
			{
				GetComponent<AudioSource>().PlayOneShot(sound);
			}
			
			if (Localization.language == "English")
			{
				PlayerScript.instance.OnMessage_HUDTextMessage(message, Color.white);
			}
			else
			{
				PlayerScript.instance.OnMessage_HUDTextMessage(ruMessage, Color.white);
			}
			
			// Without isDeactivating the object stays active but hidden until WaveStarted restores
			// it.
			if (isDeactivating)
			{
				StartCoroutine(Deactivate());
			}
		}
	}

	private IEnumerator Deactivate()
	{
		yield return new WaitForSeconds(1);
		
		gameObject.SetActive(false);
	}
	
	public void WaveStarted()
	{
		mesh.SetActive(true);
		
		GetComponent<Collider>().enabled = true;
	}
}
