/*
 * Carries save or new-game data across a scene change: AdjustData or AdjustDataNewLevel stores the
 * string and keeps the object alive, and the first OnLevelWasLoaded hands the data to
 * LevelManagerBase after 0.05 s. The object destroys itself 0.5 s after that load.
 */
using UnityEngine;
using System.Collections;

public class LevelSettingsObject : MonoBehaviour {

	private bool isNew = false, isLoaded = false;
	private string savedData;

	void Start () 
	{
	}

	public void AdjustData(string saveData)
	{
		savedData = saveData;
		DontDestroyOnLoad(gameObject);
	}

	public void AdjustDataNewLevel(string saveData)
	{
		savedData = saveData;
		DontDestroyOnLoad(gameObject);
		
		isNew = true;
	}

	public void OnLevelWasLoaded(int level)
	{
		if (!isLoaded)
		{
			isLoaded = true;

			StartCoroutine(WaitBefLoad());
		}
	}

	IEnumerator WaitBefLoad()
	{
		StartCoroutine(Destroytoo());
		
		yield return new WaitForSeconds(0.05f);
		
		if (!isNew) LevelManagerBase.SetState(savedData);
		else 
		{ 
			// In scene 1 the data is the difficulty as an integer; in any other scene it is player
			// state.
			if (Application.loadedLevel == 1) LevelManagerBase.instance.currentDifficulty = LevelManagerBase.instance.newDifficulty = System.Convert.ToInt32(savedData);
			else LevelManagerBase.SetPlayerState(savedData);
			
			LevelManagerBase.instance.StartCutscene();
		} 
	}

	IEnumerator Destroytoo()
	{
		yield return new WaitForSeconds(0.5f);
		
		Destroy(gameObject);
	}
}
