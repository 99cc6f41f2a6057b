/*
 * Builds the main menu scene in code: a root object with a camera and a MainMenuController, whose
 * fields are then filled with newly made panels, labels, sliders, sprites and buttons. Only the
 * main panel and the root options sub-panel start active. The number of key-binding buttons comes
 * from the controller's private controlsNames array, and Wiring.Fill is called last, once every
 * field is set.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// Scene 0: the main menu, MainMenuController with every object it reads.
/// Panels: 0 loading/story, 1 main, 2 mission select, 3 load, 4 options, 5 arena; option sub-panels: 0 root, 1 video, 2 audio, 3 controls.
/// </summary>
public static class MainMenu
{
	public static void Build()
	{
		GameObject root = new GameObject("UI Root");
		Camera cam = Wiring.Add<Camera>(root, "Camera");
		cam.tag = "MainCamera";
		MainMenuController mm = root.AddComponent<MainMenuController>();

		GameObject[] panels = Wiring.Array<GameObject>(mm, "panels", 6);
		string[] panelNames = {"LoadingPanel", "MainPanel", "StagePanel", "LoadPanel", "OptionsPanel", "ArenaPanel"};
		// panelNames is read by the same index, so its six entries must keep the order of the
		// panel numbers; only index 1 starts shown.
		for (int i = 0; i < panels.Length; ++i)
		{
			panels[i].name = panelNames[i];
			panels[i].SetActive(i == 1);
		}

		// 0: loading bar, the start button that lets the level in, the story slides.
		mm.loadingProgress = Wiring.Add<UISlider>(panels[0], "loadingProgress");
		mm.loadingProgress.value = 0f;
		mm.startAlreadyButton = Button(panels[0], "startAlreadyButton", false);
		mm.startSliders = Wiring.Child(panels[0], "startSliders", false);
		// slide2 is made inactive, so the second story slide stays hidden until something enables
		// it.
		mm.sliders = new GameObject[] {Wiring.Child(mm.startSliders, "slide1"), Wiring.Child(mm.startSliders, "slide2", false)};
		mm.story1Label = Wiring.Label(mm.sliders[0], "story1Label");
		mm.story2Label = Wiring.Label(mm.sliders[1], "story2Label");

		// 1: main.
		mm.demoLabel = Wiring.Child(panels[1], "demoLabel", false);
		mm.survivalButton = Button(panels[1], "survivalButton", true);

		// 2: mission select.
		mm.difficultyLabel = Wiring.Label(panels[2], "difficultyLabel");
		mm.continueButton = Button(panels[2], "continueButton", false);
		mm.continueSurvival = Button(panels[2], "continueSurvival", false);

		// 3: load list; rows are copies of the prefab, each with a child "name" label.
		mm.scrollView = Wiring.Add<UIScrollView>(panels[3], "scrollView");
		mm.savesParent = Wiring.Child(mm.scrollView.gameObject, "savesParent");
		mm.LoadGameButton = Button(panels[3], "LoadGameButton", false);
		// The row is made as a prefab rather than a scene child, which gives the load list a
		// template to copy; it carries the same collider and UIButton that Button adds.
		GameObject row = EngineHost.CreatePrefab("saveRow");
		row.AddComponent<BoxCollider>();
		row.AddComponent<UIButton>();
		Wiring.Label(row, "name");
		mm.savesPrefab = row;

		// 4: options.
		GameObject[] sub = Wiring.Array<GameObject>(mm, "optionsSubPanels", 4);
		string[] subNames = {"optionsRoot", "videoOptions", "audioOptions", "controlsOptions"};
		for (int i = 0; i < sub.Length; ++i)
		{
			sub[i].name = subNames[i];
			// Parenting under the options panel means hiding panel 4 also hides every sub-panel.
			sub[i].transform.parent = panels[4].transform;
			sub[i].SetActive(i == 0);
		}
		mm.resolutionLabel = Wiring.Label(sub[1], "resolutionLabel");
		mm.currentQualityLabel = Wiring.Label(sub[1], "currentQualityLabel");
		mm.currentAALabel = Wiring.Label(sub[1], "currentAALabel");
		mm.fullscreenSprite = Wiring.Add<UISprite>(sub[1], "fullscreenSprite");
		mm.ssaoSprite = Wiring.Add<UISprite>(sub[1], "ssaoSprite");
		mm.motionBlurSprite = Wiring.Add<UISprite>(sub[1], "motionBlurSprite");
		mm.bloomSprite = Wiring.Add<UISprite>(sub[1], "bloomSprite");
		mm.fovSlider = Wiring.Add<UISlider>(sub[1], "fovSlider");
		mm.fovLabel = Wiring.Label(sub[1], "fovLabel");
		// The slider is pointed at the root, where MainMenuController sits, with OnFOVChange as
		// the method to call.
		mm.fovSlider.eventReceiver = root;
		mm.fovSlider.functionName = "OnFOVChange";
		mm.musicSlider = Wiring.Add<UISlider>(sub[2], "musicSlider");
		mm.soundSlider = Wiring.Add<UISlider>(sub[2], "soundSlider");
		mm.voiceSlider = Wiring.Add<UISlider>(sub[2], "voiceSlider");

		// Key bindings: button i (named i, with a collider) holds the label of action i.
		string[] actions = (string[])typeof(MainMenuController).GetField("controlsNames", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mm);
		mm.keyBindingsLabels = new UILabel[actions.Length];
		for (int i = 0; i < actions.Length; ++i) mm.keyBindingsLabels[i] = Wiring.Label(Button(sub[3], i.ToString(), true), actions[i]);
		mm.mouseSensitivity = Wiring.Add<UISlider>(sub[3], "mouseSensitivity");
		mm.mouseInvertSprite = Wiring.Add<UISprite>(sub[3], "mouseInvertSprite");
		mm.keyboardChosen = Wiring.Add<UISprite>(sub[3], "keyboardChosen");
		mm.gamePadChosen = Wiring.Add<UISprite>(sub[3], "gamePadChosen");

		// 5: arena choice.
		mm.startGameChosen = Wiring.Add<UISprite>(panels[5], "startGameChosen");

		mm.mainAudio = LevelRig.Main;
		mm.drumsAudio = LevelRig.Drums;
		mm.rockAudio = LevelRig.Rock;

		// This runs once every field is set; row is passed separately because it is not under
		// root.
		Wiring.Fill(root, row);
	}

	/// <summary>
	/// Makes a child with the given active state and adds the BoxCollider and UIButton that every
	/// clickable element here gets.
	/// </summary>
	static GameObject Button(GameObject parent, string name, bool active)
	{
		GameObject go = Wiring.Child(parent, name, active);
		go.AddComponent<BoxCollider>();
		go.AddComponent<UIButton>();
		return go;
	}
}
