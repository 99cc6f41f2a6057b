/*
 * Reports a Player-tagged collider entering this trigger to LevelManagerBase, passing this trigger
 * along.
 */
using UnityEngine;

public class LevelTrigger : MonoBehaviour {

	public int number;

	void Start () {
	
	}

	public void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.CompareTag("Player")) LevelManagerBase.instance.LevelTriggerEntered(this);
	}
}
