/*
 * Clicking this slot sends its number to the level manager's OnPickupPlaceChoose.
 */
using UnityEngine;

public class SurvivalPickupPlace : MonoBehaviour {

	public int number;

	void Start () {
	
	}

	public void OnMouseDown () {
		LevelManagerBase.instance.gameObject.SendMessage("OnPickupPlaceChoose", number, SendMessageOptions.DontRequireReceiver);
	}
}
