/*
 * Shows the English text or the other text according to Localization.language, and after 10 s
 * switches rockScript from med to forte; OnExit loads scene 0.
 */
using UnityEngine;
using System.Collections;

public class EndTitles : MonoBehaviour {

	public rock_120 rockScript;
	public GameObject textEng;
	public GameObject textRu;

	void Start () {
		StartCoroutine (Wait ());
		
		textEng.SetActive (Localization.language == "English");
		textRu.SetActive (Localization.language != "English");
	}

	IEnumerator Wait(){
		yield return new WaitForSeconds (10.0f);
		rockScript.med = false;
		rockScript.forte = true;
	}

	public void OnExit(){
		Application.LoadLevel (0);
	}
}
