/*
 * One-shot player trigger: on player entry it activates every object in activationObjects, then
 * deactivates its own GameObject.
 */
using UnityEngine;

public class EnemyActivationTrigger : MonoBehaviour 
{
    public GameObject[] activationObjects;

	// Use this for initialization
	private void Start () 
    {
	
	}

    private void OnTriggerEnter(Collider col)
    {
		if (col.CompareTag("Player"))
        {
			for (int i = 0; i < activationObjects.Length; i++)
			{
				activationObjects[i].SetActive(true);
			}

			gameObject.SetActive(false);
        }
    }
}
