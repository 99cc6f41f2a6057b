/*
 * Drives the main menu. It switches between panels and starts campaign or survival scenes with an
 * asynchronous load that holds at the ready point until the player confirms. It lists autosaves
 * from PlayerPrefs and hands the chosen save data to a LevelSettingsObject that outlives the scene
 * change. The options panels read the settings from PlayerPrefs in LoadCurrentSettings, let
 * buttons edit local copies and sprite names, and write them back only in the SaveAndReturn
 * methods. Key rebinding pairs catchKey with the component's enabled flag: a row click turns
 * Update on, and Update captures one input and turns itself off again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using UnityEngine.Audio;

public class MainMenuController : MonoBehaviour {

	#region MainVariables

	public UILabel story1Label, story2Label;

	public GameObject demoLabel, survivalButton;

	/// <summary>
	/// Parallel to difficultiesRus; currentDifficulty indexes both, and that index is what a new
	/// campaign passes on as a string.
	/// </summary>
	private string[] difficulties = new string[] {"Easy", "Normal", "Hard", "Extreme"};
	private string[] difficultiesRus = new string[] {"Легко", "Нормально", "Сложно", "Экстремально"};

	/// <summary>
	/// Indexed by ActivatePanel; see the mapping on that method.
	/// </summary>
	public GameObject[] panels;

	public GameObject continueButton, continueSurvival;

	public bool isDemo;

	// Слайдеры и загрузка
	public GameObject startSliders;
	public UISlider loadingProgress;

	private bool startAlready = false;
	public GameObject startAlreadyButton;

	/// <summary>
	/// Two intro pages; OnNextSlider and OnpreviousSliider show index 1 or 0 and hide the other.
	/// </summary>
	public GameObject[] sliders;
	#endregion

	#region StartSettings

	/// <summary>
	/// Index into the difficulty arrays, kept within 0..3 by the Next and Previous buttons; it
	/// starts at 1, Normal.
	/// </summary>
	private int currentDifficulty = 1;
	public UILabel difficultyLabel;

	#endregion

	#region LoadMenu

	/// <summary>
	/// Index into savesList of the selected save, or -1 when none is chosen.
	/// </summary>
	private int choosedLoadGame = -1;

	public GameObject savesParent;
	public GameObject savesPrefab;

	/// <summary>
	/// Autosave keys found by OnLoadMenu, in the same order as savesButtons.
	/// </summary>
	private List<string> savesList = new List<string>();
	private List<GameObject> savesButtons = new List<GameObject>();

	public GameObject LoadGameButton;

	public UIScrollView scrollView;

	#endregion

	#region Options

	public GameObject[] optionsSubPanels;

	#region AudioOptions

	public AudioMixer mainAudio, drumsAudio, rockAudio;

	#endregion

	#region VideoOptions

	private int currentResolution;
	public UILabel resolutionLabel;

	private int currentQuality;
	public UILabel currentQualityLabel;
	public UISprite fullscreenSprite;

	/// <summary>
	/// Index into aaOptions; the index, not the label, is what gets stored under the AA key.
	/// </summary>
	private int currentAA = 1;
	private string[] aaOptions = new string[] {"NoAA", "FXAA2", "FXAA3", "FXAA1 A", "FXAA2 A", "NFAA", "SSAA", "DLAA"};
	public UILabel currentAALabel;

	public UISprite ssaoSprite, motionBlurSprite, bloomSprite;

	public UISlider fovSlider;
	public UILabel fovLabel;

	//audio options:
	public UISlider musicSlider, soundSlider, voiceSlider;

	#endregion

	#region ControlsOptions

	/// <summary>
	/// Action names, used both as PlayerPrefs keys and as vp_Input button names. currentControls
	/// and keyBindingsLabels share this indexing, and each binding row's object name is its index
	/// here.
	/// </summary>
	private string[] controlsNames = new string[] {"Attack", "Secondary Attack", "Forward", "Backward", "Left", "Right", "Menu", "Upgrades", "Melee", "Jump", "SetPrevWeapon", "SetNextWeapon", "SetWeapon1", "SetWeapon2", "SetWeapon3", "SetWeapon4", "SetWeapon5", "SetWeapon6", "SetWeapon7"};

	/// <summary>
	/// Default bindings, overwritten from PlayerPrefs in LoadCurrentSettings and by key capture in
	/// Update.
	/// </summary>
	private string[] currentControls = new string[] {"LMB", "RMB", "W", "S", "A", "D", "Escape", "Tab", "F", "Space", "Q", "E", "Alpha1", "Alpha2", "Alpha3", "Alpha4", "Alpha5", "Alpha6", "Alpha7"};

	public UILabel[] keyBindingsLabels;

	/// <summary>
	/// Index of the binding row waiting for input, or -1 when nothing is being captured.
	/// </summary>
	private int catchKey = -1;

	public UISlider mouseSensitivity;

	public UISprite mouseInvertSprite;
	public UISprite keyboardChosen, gamePadChosen;
	private bool isGamePad;

	#endregion

	#endregion

	#region Arena

	public UISprite startGameChosen;

	#endregion
	#region FunctionsAndMethods Startup

	// Use this for initialization
	void Start () 
	{
		// Видеонастройки
		QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("Quality", 5));
		// Resolution is applied only outside the editor and only once an index has been saved; the
		// index selects an entry of Screen.resolutions.
		if (PlayerPrefs.HasKey("Resolution") && !Application.isEditor)
		{
			if (PlayerPrefs.HasKey("Resolution")) currentResolution = PlayerPrefs.GetInt("Resolution");
			else currentResolution = Screen.resolutions.Length - 1;
			Screen.SetResolution(Screen.resolutions[currentResolution].width, Screen.resolutions[currentResolution].height, PlayerPrefs.GetInt("fullScreen", 1) == 1);
		}

		//аудиоНастройки:
		musicSlider.value = PlayerPrefs.GetFloat("musicVol", 1f);
		soundSlider.value = PlayerPrefs.GetFloat("soundVol", 1f);
		voiceSlider.value = PlayerPrefs.GetFloat("voiceVol", 1f);

		// Slider values from 0 to 1 map linearly to mixer values, and anything at or below 0.1 is
		// forced to a floor. For sound at 0.5 this gives 0.5*20-20 = -10; at 1 it gives 0.
		mainAudio.SetFloat("soundVol", soundSlider.value > 0.1f ? soundSlider.value * 20 - 20f : -60f);
		mainAudio.SetFloat("voiceVol", voiceSlider.value > 0.1f ? voiceSlider.value * 20 - 20f : -60f);

		// The two music mixers use different slopes and floors: at 1 drums reach 6 and rock -2,
		// and at 0.5 they get -7 and -11.
		drumsAudio.SetFloat("musicVol", musicSlider.value > 0.1f ? musicSlider.value * 26 - 20f : -60f);
		rockAudio.SetFloat("musicVol", musicSlider.value > 0.1f ? musicSlider.value * 18 - 20f : -57f);


		// Any language other than English falls back to the Russian texts.
		difficultyLabel.text = Localization.language == "English" ? difficulties[currentDifficulty] : difficultiesRus[currentDifficulty];

		if (Localization.language == "English")
		{
			story1Label.text = "You were flying through depths of space, enveloped by blinding light around. You didn't know, how long you were flying, was it a second, a year or eternity? \n \n You could hardly remember destroyed underground facility, weird and ugly monsters, ancient temple in the caves and luminous spirits.You couldn't remember why you stepped into the portal, but it didn't matter.";

			story2Label.text = "Energy filled every inch of your body, and with this energy came rage.\n \n You heard a voice, telling you, that you are the instrument of justice now. The Void Walker.This is the only thing that matters now.";
		}
		else
		{
			story1Label.text = "Ты летел сквозь бездну космоса, объятый ослепительным светом. Ты не знал, как долго ты летишь, были ли это секунды, годы, или вечность? \n \n Ты с трудом мог вспомнить разрушенную подземную базу, странных и уродливых монстров, древний храм в пещерах и светящиеся духи. Ты не мог вспомнить зачем ты вошел в портал, да и это было уже не важно.";

			story2Label.text = "Энергия пропитала каждую клетку твоего тела, и вместе с этой энергией пришла ярость.\n \n Ты услышал голос, говорящий тебе, что теперь ты инструмент правосудия. Ходящий в Пустоте. Это единственное, что имело значение теперь.";
		}

		// The demo shows its label and switches off the survival button's collider so it can't be
		// clicked.
		if (isDemo)
		{
			demoLabel.SetActive(true);
			survivalButton.GetComponent<Collider>().enabled = false;
		}

		// Update runs only while a key is being captured; OnPickKeyToChange turns it on and Update
		// turns it off.
		enabled = false;

		isGamePad = PlayerPrefs.GetInt("Joystick") == 1;

		keyboardChosen.enabled = !isGamePad;
		gamePadChosen.enabled = isGamePad;
	}

	#endregion

	#region MainMenu

	/// <summary>
	/// Shows panel n and hides all the others; an n outside the array hides every panel.
	/// </summary>
	public void ActivatePanel(int n) // 0 - start(загрузка), 1 - главное, 2 - выбор миссии, 3 - загрузить, 4 - опции, 5 - выбор арены
	{
		for (int i = 0; i < panels.Length; ++i)
		{
			panels[i].SetActive(n == i);
		}
	}

	public void OnStageSelect()
	{
		ActivatePanel(2);

		// The continue buttons appear only when the matching PlayerPrefs key exists.
		continueButton.SetActive(PlayerPrefs.HasKey("LastSave"));
		continueSurvival.SetActive(PlayerPrefs.HasKey("SurvivalProgress"));
	}

	public void BackToMainMenu()
	{
		ActivatePanel(1);
	}

	public void OnOptionsButton()
	{
		ActivatePanel(4);
		ActivateoptionsSubPanel(0);
		// Runs after the sub-panel switch so the options controls show the stored values,
		// discarding any edits that were not saved.
		LoadCurrentSettings();
	}

	public void OnExitButton()
	{
		// Writes the prefs to disk first: the kill below would lose what is not yet written.
		PlayerPrefs.Save();
		if (!Application.isEditor) Process.GetCurrentProcess().Kill();
	}

	#endregion
	// StartCampaign
	#region Campaign
	
	public void OnStartNewCampaign()
	{
		ActivatePanel(0);
		// Dropping LastSave hides the campaign continue button until a new save is written.
		PlayerPrefs.DeleteKey("LastSave");

		StartCoroutine(LoadingGame(1));

		// The settings object carries the difficulty as a string into the next scene, and
		// LevelSettingsObject converts it back to an int when scene 1 loads. The load holds before
		// activation until StartAlready, so this object exists before the scene switches.
		GameObject levelSettings = new GameObject("levelSettings");
		string savedData = currentDifficulty.ToString();
		LevelSettingsObject script = levelSettings.AddComponent<LevelSettingsObject>();
		script.AdjustDataNewLevel(savedData);

		// The intro slider pages are shown only outside the demo.
		if (!isDemo) startSliders.SetActive(true);
			
	}


	public void OnStartSurvival()
	{
		ActivatePanel(0);
		StartCoroutine(LoadingSurvival("Survival"));
	}

	public void OnStartSurvivalV()
	{
		ActivatePanel(0);
		StartCoroutine(LoadingSurvival("SurvivalVillage"));
	}

	public void OnStartSurvivalB()
	{
		ActivatePanel(0);
		StartCoroutine(LoadingSurvival("SurvivalBunker"));
	}

	public void OnChooseArena()
	{
		ActivatePanel(5);
	}

	/// <summary>
	/// With allowSceneActivation false, Unity stops the load at 0.9 progress, so the loop exits
	/// there. The scene switches only after startAlready is set by the start button.
	/// </summary>
	IEnumerator LoadingGame(int level)
	{
		AsyncOperation sync = Application.LoadLevelAsync(level);
		sync.allowSceneActivation = false;
		
		while (sync.progress < 0.9f)
		{
			yield return null;
			loadingProgress.value = sync.progress;
		}

		// Shows a full bar after a short pause, then reveals the button that calls StartAlready.
		yield return new WaitForSeconds(0.5f);
		loadingProgress.value = 1;
		startAlreadyButton.SetActive(true);
		
		while (!startAlready) yield return null;
		
		sync.allowSceneActivation = true;
	}

	/// <summary>
	/// Same flow as LoadingGame, but the scene is loaded by name.
	/// </summary>
	IEnumerator LoadingSurvival(string map)
	{
		AsyncOperation sync = Application.LoadLevelAsync(map);
		sync.allowSceneActivation = false;

		while (sync.progress < 0.9f)
		{
			yield return null;
			loadingProgress.value = sync.progress;
		}

		yield return new WaitForSeconds(0.5f);
		loadingProgress.value = 1;
		startAlreadyButton.SetActive(true);

		while (!startAlready) yield return null;

		sync.allowSceneActivation = true;
	}

	/// <summary>
	/// Releases the waiting load coroutine on its next frame.
	/// </summary>
	public void StartAlready()
	{
		startAlready = true;
		startAlreadyButton.SetActive(false);
	}

	public void OnNextSlider()
	{
		sliders[0].SetActive(false);
		sliders[1].SetActive(true);
	}
	public void OnpreviousSliider()
	{
		sliders[0].SetActive(true);
		sliders[1].SetActive(false);
	}

	public void NextDifficulty()
	{
		// Held at the last entry, so repeated presses stay on Extreme.
		if (currentDifficulty < difficulties.Length - 1)
		{
			currentDifficulty++;
		}

		difficultyLabel.text = Localization.language == "English" ? difficulties[currentDifficulty] : difficultiesRus[currentDifficulty];
	}

	public void PreviousDifficulty()
	{
		if (currentDifficulty > 0)
		{
			currentDifficulty--;
		}

		difficultyLabel.text = Localization.language == "English" ? difficulties[currentDifficulty] : difficultiesRus[currentDifficulty];
	}
	#endregion

	#region Loading

	public void OnLoadMenu()
	{
		ActivatePanel(3);
		
		// Old buttons are destroyed before the rebuild so a reopened menu doesn't stack
		// duplicates.
		savesList.Clear();
		for (int i = 0; i < savesButtons.Count; ++i) GameObject.Destroy(savesButtons[i]);
		savesButtons.Clear();
		
		// Scans the keys Autosave0-0 through Autosave9-9, so the list is ordered by the first
		// number and then the second, and both numbers are single digits.
		for (int i = 0; i < 10; ++i)
		{
			for (int j = 0; j < 10; ++j)
			{
				if (PlayerPrefs.HasKey("Autosave" + i.ToString() + "-" + j.ToString())) savesList.Add("Autosave" + i.ToString() + "-" + j.ToString());
			}
		}
		
		for (int i = 0; i < savesList.Count; ++i)
		{
			GameObject go = NGUITools.AddChild(savesParent, savesPrefab);
			go.SetActive(true);
			
			savesButtons.Add(go);
			// The index used as the name is how OnChooseSave learns which entry was clicked.
			go.name = i.ToString();
			// Rows step down 60 units each from y 360: the third save (i = 2) sits at 240.
			go.transform.localPosition = new Vector3(0, 360 - i * 60, 0);
			
			// The prefab needs a child named name that holds a UILabel.
			UILabel label = go.transform.Find("name").GetComponent<UILabel>();
			label.text = savesList[i];
		}
		
		// The selection resets, so the load button stays hidden until a save is clicked.
		LoadGameButton.SetActive(false);
		choosedLoadGame = -1;
	}

	public void OnChooseSave(GameObject go)
	{
		// The clicked button's name is its savesList index, as set in OnLoadMenu.
		choosedLoadGame = System.Convert.ToInt32(go.name);

		LoadGameButton.SetActive(true);
	}

	public void ConfirmLoad()
	{
		// Splits a key such as Autosave3-2. Removing the prefix leaves 3-2, Remove(0, 2) keeps 2
		// as the slot, and Remove(1) keeps 3 as the level. This depends on both numbers being one
		// digit.
		string saveName = savesList[choosedLoadGame].Replace("Autosave", string.Empty);
		string number = saveName.Remove(0, 2);
		saveName = saveName.Remove(1);
		
		int level = System.Convert.ToInt32(saveName);
		int slot = System.Convert.ToInt32(number);
		
		ActivatePanel(0);
		
		StartCoroutine(LoadingGame(level));
		
		GameObject levelSettings = new GameObject("levelSettings");
		string savedData = PlayerPrefs.GetString(savesList[choosedLoadGame]);

		
		LevelSettingsObject script = levelSettings.AddComponent<LevelSettingsObject>();
		
		// Slot 0 goes through the new-level path of LevelSettingsObject; any higher slot restores
		// a full saved state.
		if (slot > 0) script.AdjustData(savedData);
		else script.AdjustDataNewLevel(savedData);
	}

	public void OnContinueCampaign()
	{
		string saveName = string.Empty;

		if (PlayerPrefs.HasKey("LastSave"))
		{
			// LastSave holds an autosave key, which is parsed the same way as in ConfirmLoad; the
			// value stored under that key is the save data itself.
			saveName = PlayerPrefs.GetString("LastSave").Replace("Autosave", string.Empty); 
			string number = saveName.Remove(0, 2);
			saveName = saveName.Remove(1);
			
			int level = System.Convert.ToInt32(saveName);
			int slot = System.Convert.ToInt32(number);

			GameObject levelSettings = new GameObject("levelSettings");
			string savedData = PlayerPrefs.GetString(PlayerPrefs.GetString("LastSave"));

			LevelSettingsObject script = levelSettings.AddComponent<LevelSettingsObject>();
			if (slot > 0) script.AdjustData(savedData);
			else script.AdjustDataNewLevel(savedData);

			ActivatePanel(0);
			StartCoroutine(LoadingGame(level));
		}

	}

	public void OnScrollUp()
	{
		scrollView.Scroll(2f);
	}

	public void OnScrollDown()
	{
		scrollView.Scroll(-2f);
	}
	#endregion

	#region Options

	/// <summary>
	/// Index 0 is the options top level; 1 is video, 2 audio and 3 controls, as the buttons below
	/// use them.
	/// </summary>
	private void ActivateoptionsSubPanel(int n)
	{
		for (int i = 0; i < optionsSubPanels.Length; ++i)
		{
			optionsSubPanels[i].SetActive(n == i);
		}
	}

	public void OnVideoOptions()
	{
		ActivateoptionsSubPanel(1);
	}

	public void OnAudioOptions()
	{
		ActivateoptionsSubPanel(2);
	}

	public void OnVControlsOptions()
	{
		ActivateoptionsSubPanel(3);
	}

	public void SaveAndReturnVideo() //VidOpts
	{
		// Toggle state lives in the sprite names, where OnOff_Active means on. The resolution is
		// stored even in the editor but applied only outside it.
		PlayerPrefs.SetInt("Resolution", currentResolution);
		if (!Application.isEditor) Screen.SetResolution(Screen.resolutions[currentResolution].width, Screen.resolutions[currentResolution].height, fullscreenSprite.spriteName == "OnOff_Active");
		PlayerPrefs.SetInt("fullScreen", fullscreenSprite.spriteName == "OnOff_Active" ? 1 : 0);
		QualitySettings.SetQualityLevel(currentQuality);
		PlayerPrefs.SetInt("Quality", currentQuality);
		PlayerPrefs.SetInt("SSAO", ssaoSprite.spriteName == "OnOff_Active" ? 1 : 0);
		PlayerPrefs.SetInt("MotionBlur", motionBlurSprite.spriteName == "OnOff_Active" ? 1 : 0);
		PlayerPrefs.SetInt("Bloom", bloomSprite.spriteName == "OnOff_Active" ? 1 : 0);
		PlayerPrefs.SetInt("AA", currentAA);
		// Stores the field of view as an int: a slider at 0.5 gives (int)25 + 60 = 85, so the
		// range runs from 60 to 110.
		PlayerPrefs.SetInt("fov", (int)(fovSlider.value * 50) + 60);

		ActivateoptionsSubPanel(0);
	}

	public void SaveAndReturnAudio()
	{
		// Uses the same mapping as Start so the mixers match the sliders at once; the raw 0..1
		// slider values are what get stored.
		mainAudio.SetFloat("soundVol", soundSlider.value > 0.1f ? soundSlider.value * 20 - 20f : -60f);
		mainAudio.SetFloat("voiceVol", voiceSlider.value > 0.1f ? voiceSlider.value * 20 - 20f : -60f);

		drumsAudio.SetFloat("musicVol", musicSlider.value > 0.1f ? musicSlider.value * 26 - 20f : -60f);
		rockAudio.SetFloat("musicVol", musicSlider.value > 0.1f ? musicSlider.value * 18 - 20f : -57f);

		PlayerPrefs.SetFloat("musicVol", musicSlider.value);
		PlayerPrefs.SetFloat("soundVol", soundSlider.value);
		PlayerPrefs.SetFloat("voiceVol", voiceSlider.value);

		ActivateoptionsSubPanel(0);
	}

	public void SaveAndReturnControls() //VControls
	{
		// Each binding is saved and applied from its own coroutine at the end of the frame.
		for (int i = 0; i < controlsNames.Length; ++i)
		{
			StartCoroutine(WaitASec(i));
		}

		// Movement keys go in as axes rather than buttons: Vertical gets Forward then Backward,
		// and Horizontal gets Right then Left. getupperkey makes the stored name match the KeyCode
		// member name for Enum.Parse.
		vp_Input.ChangeAxis("Vertical", (KeyCode)System.Enum.Parse(typeof(KeyCode), getupperkey(currentControls[2])), (KeyCode)System.Enum.Parse(typeof(KeyCode), getupperkey(currentControls[3])), false);
		vp_Input.ChangeAxis("Horizontal", (KeyCode)System.Enum.Parse(typeof(KeyCode), getupperkey(currentControls[5])), (KeyCode)System.Enum.Parse(typeof(KeyCode), getupperkey(currentControls[4])), false);

		// Sensitivity is stored as 1..11: a slider at 0.5 gives 5 + 1 = 6, which is the default
		// LoadCurrentSettings reads back as 0.5.
		PlayerPrefs.SetInt("mouseSensitivity", (int)(mouseSensitivity.value * 10) + 1);
		PlayerPrefs.SetInt("invert", mouseInvertSprite.spriteName == "OnOff_Active" ? 1 : 0);
		ActivateoptionsSubPanel(0);
	}

	IEnumerator WaitASec(int i)
	{
		// Both PlayerPrefs and vp_Input are updated only after the current frame ends.
		yield return new WaitForEndOfFrame();

		PlayerPrefs.SetString(controlsNames[i], currentControls[i]);

		// The four movement actions are skipped here because SaveAndReturnControls binds them as
		// axes.
		if (controlsNames[i] == "Forward" || controlsNames[i] == "Backward" || controlsNames[i] == "Left" || controlsNames[i] == "Right") {}
		else
		{
			switch(currentControls[i])
			{
			// The mouse labels written by Update map to their KeyCode members, and both wheel
			// directions share JoystickButton19. Any other label is parsed as a KeyCode name.
			case "LMB":
				vp_Input.ChangeButtonKey(controlsNames[i], KeyCode.Mouse0, false);
				break;
			case "RMB":
				vp_Input.ChangeButtonKey(controlsNames[i], KeyCode.Mouse1, false);
				break;
			case "MMB":
				vp_Input.ChangeButtonKey(controlsNames[i], KeyCode.Mouse2, false);
				break;
			case "MB4":
				vp_Input.ChangeButtonKey(controlsNames[i], KeyCode.Mouse3, false);
				break;
			case "MB5":
				vp_Input.ChangeButtonKey(controlsNames[i], KeyCode.Mouse4, false);
				break;
			case "MB6":
				vp_Input.ChangeButtonKey(controlsNames[i], KeyCode.Mouse5, false);
				break;
			case "WheelUp":
			case "WheelDown":
				vp_Input.ChangeButtonKey(controlsNames[i], KeyCode.JoystickButton19, false);
				break;
			default:
				KeyCode key = (KeyCode)System.Enum.Parse(typeof(KeyCode), getupperkey(currentControls[i]));
				vp_Input.ChangeButtonKey(controlsNames[i], key, false);
				break;
			}
		}
	}

	private void LoadCurrentSettings()
	{
		// Outside the editor, the label shows the current screen resolution and the index comes
		// from PlayerPrefs, or else the last entry of Screen.resolutions. In the editor
		// currentResolution keeps its value.
		if (!Application.isEditor)
		{
			resolutionLabel.text = Screen.currentResolution.width + "x" + Screen.currentResolution.height;

			if (PlayerPrefs.HasKey("Resolution")) currentResolution = PlayerPrefs.GetInt("Resolution");
			else currentResolution = Screen.resolutions.Length - 1;
		}

		currentQuality = PlayerPrefs.GetInt("Quality", 5);

		fullscreenSprite.spriteName = PlayerPrefs.GetInt("fullScreen", 1) == 1 ? "OnOff_Active" : "OnOff_Inactive";
		ssaoSprite.spriteName = PlayerPrefs.GetInt("SSAO", 1) == 1 ? "OnOff_Active" : "OnOff_Inactive";
		motionBlurSprite.spriteName = PlayerPrefs.GetInt("MotionBlur", 0) == 1 ? "OnOff_Active" : "OnOff_Inactive";
		bloomSprite.spriteName = PlayerPrefs.GetInt("Bloom", 1) == 1 ? "OnOff_Active" : "OnOff_Inactive";

		// The default of 2 shows FXAA3.
		currentAA = PlayerPrefs.GetInt("AA", 2);

		currentQualityLabel.text = QualitySettings.names[currentQuality];
		currentAALabel.text = aaOptions[currentAA];

		// This reverses the conversion in SaveAndReturnVideo: the default of 60 gives 0, and 85
		// gives 0.5.
		fovSlider.value = (PlayerPrefs.GetInt("fov", 60) - 60) / 50f;

		musicSlider.value = PlayerPrefs.GetFloat("musicVol", 1f);
		soundSlider.value = PlayerPrefs.GetFloat("soundVol", 1f);
		voiceSlider.value = PlayerPrefs.GetFloat("voiceVol", 1f);

		for (int i = 0; i < controlsNames.Length; ++i) 
		{
			// Saved bindings replace the defaults; an action with no saved key keeps its current
			// entry.
			currentControls[i] = PlayerPrefs.GetString(controlsNames[i], currentControls[i]);
			keyBindingsLabels[i].text = currentControls[i];
		}

		// This reverses the conversion in SaveAndReturnControls: the default of 6 gives 0.5.
		mouseSensitivity.value = (PlayerPrefs.GetInt("mouseSensitivity", 6) - 1) / 10f;
		mouseInvertSprite.spriteName = PlayerPrefs.GetInt("invert", 0) == 1 ? "OnOff_Active" : "OnOff_Inactive";
	}

	public void OnResolutionPlus()
	{
		// Moves through Screen.resolutions within its bounds; nothing is applied until
		// SaveAndReturnVideo.
		if (currentResolution < Screen.resolutions.Length - 1)
		{
			currentResolution++;

			resolutionLabel.text = Screen.resolutions[currentResolution].width + "x" + Screen.resolutions[currentResolution].height;
		}
	}

	public void OnResolutionMinus()
	{
		if (currentResolution > 0)
		{
			currentResolution--;
			
			resolutionLabel.text = Screen.resolutions[currentResolution].width + "x" + Screen.resolutions[currentResolution].height;
		}
	}

	public void OnQualityPlus()
	{
		// The upper bound of 5 is fixed here and matches the default that Start and
		// LoadCurrentSettings use.
		if (currentQuality < 5)
		{
			currentQuality++;
			currentQualityLabel.text = QualitySettings.names[currentQuality];
		}
	}

	public void OnQualityMinus()
	{
		if (currentQuality > 0)
		{
			currentQuality--;
			currentQualityLabel.text = QualitySettings.names[currentQuality];
		}
	}

	/// <summary>
	/// Toggles flip the sprite between its two names; SaveAndReturnVideo reads the name back as the
	/// setting.
	/// </summary>
	public void FullscreenClick()
	{
		fullscreenSprite.spriteName = fullscreenSprite.spriteName == "OnOff_Active" ? "OnOff_Inactive" : "OnOff_Active";
	}

	public void OnAAPlus()
	{
		if (currentAA < aaOptions.Length - 1)
		{
			currentAA++;
			currentAALabel.text = aaOptions[currentAA];
		}
	}

	public void OnAAMinus()
	{
		if (currentAA > 0)
		{
			currentAA--;
			currentAALabel.text = aaOptions[currentAA];
		}
	}

	public void OnSSaoClick()
	{
		ssaoSprite.spriteName = ssaoSprite.spriteName == "OnOff_Active" ? "OnOff_Inactive" : "OnOff_Active";
	}

	public void OnMotionBlurClick()
	{
		motionBlurSprite.spriteName = motionBlurSprite.spriteName == "OnOff_Active" ? "OnOff_Inactive" : "OnOff_Active";
	}

	public void OnBloomClick()
	{
		bloomSprite.spriteName = bloomSprite.spriteName == "OnOff_Active" ? "OnOff_Inactive" : "OnOff_Active";
	}

	public void OnFOVChange()
	{
		// Shows the value SaveAndReturnVideo will store; for example, 0.5 shows 85.
		fovLabel.text = ((int)(fovSlider.value * 50) + 60).ToString();
	}

	public void OnPickKeyToChange(GameObject go)
	{
		// Binding rows are named by their index in controlsNames.
		int n = System.Convert.ToInt32(go.name);

		// A new capture starts only when no capture is running.
		if (catchKey < 0)
		{
			catchKey = n;
			keyBindingsLabels[n].text = "Press button";

			enabled = true;
		}

		(keyBindingsLabels[n].transform.parent).GetComponent<Collider>().enabled = false;
	}

	/// <summary>
	/// Capitalises the first character so stored names like alpha1 become Alpha1 and match KeyCode
	/// members; a one-character key is simply upper-cased.
	/// </summary>
	private string getupperkey(string key) 
	{
		if (key.Length == 1) return key.ToUpper();
		else return key.Remove(1).ToUpper() + key.Remove(0, 1);
	}

	private void Update()
	{
		// The mouse wheel is checked first, then any other key or button. Either way, capture ends
		// by turning Update off, re-enabling the row's collider and clearing catchKey.
		if (catchKey >= 0)
		{
			if (Input.GetAxis("Mouse ScrollWheel") != 0)
			{
				// Rows 2 to 8, Forward through Melee, ignore the wheel; the return skips the reset
				// below, so capture stays open.
				if (catchKey >= 2 && catchKey <= 8) return;
				else
				{
					if (Input.GetAxis("Mouse ScrollWheel") > 0)
					{
						currentControls[catchKey] = "WheelUp";
						keyBindingsLabels[catchKey].text = "WheelUp";
					}
					else if (Input.GetAxis("Mouse ScrollWheel") < 0)
					{
						currentControls[catchKey] = "WheelDown";
						keyBindingsLabels[catchKey].text = "WheelDown";
					}
				}
				
				enabled = false;
				keyBindingsLabels[catchKey].transform.parent.GetComponent<Collider>().enabled = true;
				catchKey = -1;
			}
			else if (Input.anyKey)
			{
				// inputString is empty when only mouse buttons are down, so that case checks
				// buttons 0 to 5 in turn; with none of them held, the label reverts to the current
				// binding.
				switch (Input.inputString)
				{
				case "":
					if (Input.GetMouseButton(0))
					{
						currentControls[catchKey] = "LMB";
						keyBindingsLabels[catchKey].text = "LMB";
					}
					else if (Input.GetMouseButton(1))
					{
						currentControls[catchKey] = "RMB";
						keyBindingsLabels[catchKey].text = "RMB";
					}
					else if (Input.GetMouseButton(2))
					{
						currentControls[catchKey] = "MMB";
						keyBindingsLabels[catchKey].text = "MMB";
					}
					else if (Input.GetMouseButton(3))
					{
						currentControls[catchKey] = "MB4";
						keyBindingsLabels[catchKey].text = "MB4";
						// Ends capture here, before the KeyCode loop below would rename it Mouse3.
						enabled = false;
						keyBindingsLabels[catchKey].transform.parent.GetComponent<Collider>().enabled = true;
						catchKey = -1;
						return;
					}
					else if (Input.GetMouseButton(4))
					{
						currentControls[catchKey] = "MB5";
						keyBindingsLabels[catchKey].text = "MB5";
					}
					else if (Input.GetMouseButton(5))
					{
						currentControls[catchKey] = "MB6";
						keyBindingsLabels[catchKey].text = "MB6";
					}
					else keyBindingsLabels[catchKey].text = currentControls[catchKey];
					break;
				// A typed space is stored as Space.
				case " ":
					currentControls[catchKey] = "Space";
					keyBindingsLabels[catchKey].text = "Space";
					break;
				default:
					break;
				}
				
				// Any key that went down this frame overwrites the name set above with its KeyCode
				// name; if several did, the last one in KeyCode order is kept.
				foreach(KeyCode key in Enum.GetValues(typeof(KeyCode)))
				{
					if (Input.GetKeyDown(key))
					{
						currentControls[catchKey] = key.ToString();
						keyBindingsLabels[catchKey].text = key.ToString();
					}
				}
				
				enabled = false;
				keyBindingsLabels[catchKey].transform.parent.GetComponent<Collider>().enabled = true;
				catchKey = -1;
			}
		}
	}

	public void OnMouseInvertClick()
	{
		mouseInvertSprite.spriteName = mouseInvertSprite.spriteName == "OnOff_Active" ? "OnOff_Inactive" : "OnOff_Active";
	}

	public void OnKeyboardControlScheme()
	{
		// Unlike the other options, the scheme is saved at once, and the two sprites mark which
		// scheme is active.
		PlayerPrefs.SetInt("Joystick", 0);
		isGamePad = false;
		keyboardChosen.enabled = !isGamePad;
		gamePadChosen.enabled = isGamePad;
	}

	public void OnGamepadControlScheme()
	{
		PlayerPrefs.SetInt("Joystick", 1);
		isGamePad = true;
		keyboardChosen.enabled = !isGamePad;
		gamePadChosen.enabled = isGamePad;
	}

	public void OnEnglishLanguage()
	{
		// Sets the language, then rewrites the difficulty and story labels, which this class fills
		// in directly.
		Localization.language = "English";
		
		difficultyLabel.text = Localization.language == "English" ? difficulties[currentDifficulty] : difficultiesRus[currentDifficulty];
		
		story1Label.text = "You were flying through depths of space, enveloped by blinding light around. You didn't know, how long you were flying, was it a second, a year or eternity? \n \n You could hardly remember destroyed underground facility, weird and ugly monsters, ancient temple in the caves and luminous spirits.You couldn't remember why you stepped into the portal, but it didn't matter.";
		
		story2Label.text = "Energy filled every inch of your body, and with this energy came rage.\n \n You heard a voice, telling you, that you are the instrument of justice now. The Void Walker.This is the only thing that matters now.";
	}

	public void OnRussianLanguage()
	{
		// Any value other than English selects the Russian arrays and texts in this class.
		Localization.language = "Русский";
		
		difficultyLabel.text = Localization.language == "English" ? difficulties[currentDifficulty] : difficultiesRus[currentDifficulty];
		
		story1Label.text = "Ты летел сквозь бездну космоса, объятый ослепительным светом. Ты не знал, как долго ты летишь, были ли это секунды, годы, или вечность? \n \n Ты с трудом мог вспомнить разрушенную подземную базу, странных и уродливых монстров, древний храм в пещерах и светящиеся духи. Ты не мог вспомнить зачем ты вошел в портал, да и это было уже не важно.";
		
		story2Label.text = "Энергия пропитала каждую клетку твоего тела, и вместе с этой энергией пришла ярость.\n \n Ты услышал голос, говорящий тебе, что теперь ты инструмент правосудия. Ходящий в Пустоте. Это единственное, что имело значение теперь.";
	}

	#endregion
}
