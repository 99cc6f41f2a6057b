/*
 * Drives the main menu through text commands and checks the panels through Active, the label and
 * scene lines printed to Out, PlayerPrefs, and the string handed over to the loaded level. Each
 * test starts in the menu scene. Load(n) switches scene without clearing prefs, so saves, options
 * and bindings set earlier carry into the next scene. Key bindings also outlast a test, so tests
 * that change them set them back at the end.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class MainMenuTests : MenuTest
{
	[Fact]
	public void PanelsSlidesAndLanguage()
	{
		Assert.True(Active("MainPanel"));
		// Labels print as [label] name: text, so a prefix of the text is enough to match.
		Assert.Contains("[label] story1Label: You were flying", Out.ToString());
		Assert.Contains("[label] difficultyLabel: Normal", Out.ToString());
		Play("click OnStageSelect");
		// No save exists yet, so the continue button stays hidden.
		Assert.True(Active("StagePanel") && !Active("MainPanel") && !Active("continueButton"));
		Play("click OnOptionsButton");
		Assert.True(Active("OptionsPanel") && Active("optionsRoot") && !Active("StagePanel"));
		Play("click OnRussianLanguage");
		Assert.Contains("[label] story1Label: Ты летел", Out.ToString());
		Assert.Contains("[label] difficultyLabel: Нормально", Out.ToString());
		// English again, then a new campaign and the next story slide, which swaps the first
		// slide's label for the second's.
		Play("click OnEnglishLanguage", "click OnStartNewCampaign", "click OnNextSlider");
		Assert.True(Active("LoadingPanel") && Active("story2Label") && !Active("story1Label"));
	}

	[Fact]
	public void NewCampaignCarriesDifficulty()
	{
		Play("click OnStageSelect", "click NextDifficulty");
		Assert.Contains("[label] difficultyLabel: Hard", Out.ToString());
		// After 2 s the loading bar is full, but the scene stays 0 until StartAlready is clicked.
		Play("click OnStartNewCampaign", "wait 2");
		Assert.Equal(1f, GameObject.Find("loadingProgress").GetComponent<UISlider>().value);
		Assert.True(Active("startAlreadyButton") && Application.loadedLevel == 0);
		Play("click StartAlready", "wait 0.02");
		Assert.Contains("[scene] 1 Level1", Out.ToString());
		// A new campaign hands over the difficulty, 2 after one step up from Normal, where a
		// loaded save hands over its stored string.
		Assert.Equal("2", HandedOver());
	}

	[Fact]
	public void LoadListAndContinue()
	{
		PlayerPrefs.SetString("Autosave2-0", "p20");
		PlayerPrefs.SetString("Autosave3-2", "s32");
		Play("click OnLoadMenu");
		// Saves are listed in this order; carriage returns are removed so that the check holds
		// with either line ending.
		Assert.Contains("[label] name: Autosave2-0\n[label] name: Autosave3-2", Out.ToString().Replace("\r", ""));
		Assert.False(Active("LoadGameButton"));
		// Row 1 is Autosave3-2; the load button shows only once a row is chosen.
		Play("click OnChooseSave 1");
		Assert.True(Active("LoadGameButton"));
		Play("click ConfirmLoad", "wait 2", "click StartAlready", "wait 0.02");
		Assert.Contains("[scene] 3 Level3", Out.ToString());
		Assert.Equal("s32", HandedOver());

		// LastSave points the continue button at Autosave2-0 once the menu loads again.
		PlayerPrefs.SetString("LastSave", "Autosave2-0");
		Load(0);
		Play("click OnStageSelect");
		Assert.True(Active("continueButton"));
		Play("click OnContinueCampaign", "wait 2", "click StartAlready", "wait 0.02");
		Assert.Contains("[scene] 2 Level2", Out.ToString());
		Assert.Equal("p20", HandedOver());
	}

	/// <summary>
	/// Scrolled down 300, `look` lists the rows now on the screen (3-19) and not those above its top.
	/// </summary>
	[Fact]
	public void LookListsTheScrolledRows()
	{
		// Twenty saves, Autosave0-0 to Autosave1-9: i / 10 is integer division, so i = 13 gives
		// Autosave1-3.
		for (int i = 0; i < 20; i++) PlayerPrefs.SetString("Autosave" + i / 10 + "-" + i % 10, "s");
		Play("click OnLoadMenu");
		for (int i = 0; i < 10; i++) Play("click OnScrollDown");
		// Marks the output length, so only what look prints is searched.
		int n = Out.ToString().Length;
		Play("look");
		string seen = Out.ToString().Substring(n);
		Assert.Contains("savesParent/19/name: Autosave1-9", seen);
		Assert.Contains("savesParent/3/name: Autosave0-3", seen);
		Assert.DoesNotContain("savesParent/2/name", seen);
	}

	[Fact]
	public void SurvivalArenasLoad()
	{
		foreach (string[] arena in new[] {new[] {"OnStartSurvival", "Survival"}, new[] {"OnStartSurvivalV", "SurvivalVillage"}, new[] {"OnStartSurvivalB", "SurvivalBunker"}})
		{
			// Each arena starts from a fresh load of the menu.
			Load(0);
			Play("click OnChooseArena");
			Assert.True(Active("ArenaPanel"));
			Play("click " + arena[0], "wait 2", "click StartAlready", "wait 0.02");
			Assert.Equal(arena[1], Application.loadedLevelName);
		}
	}

	[Fact]
	public void OptionsSavedAndReadBack()
	{
		Play("click OnOptionsButton", "click OnVideoOptions", "click OnQualityMinus", "click FullscreenClick", "click OnAAPlus", "click SaveAndReturnVideo");
		// One step each of quality down, fullscreen toggle and anti-aliasing up, saved as 4, 0 and
		// 3.
		Assert.Equal(new[] {4, 0, 3}, new[] {PlayerPrefs.GetInt("Quality"), PlayerPrefs.GetInt("fullScreen"), PlayerPrefs.GetInt("AA")});
		Play("click OnVideoOptions", "slide fovSlider 0.5", "click SaveAndReturnVideo");
		// The slider at half maps to a field of view of 85, which is both shown and saved.
		Assert.True(Out.ToString().Contains("[label] fovLabel: 85") && PlayerPrefs.GetInt("fov") == 85);
		Play("click OnAudioOptions", "slide musicSlider 0.5", "slide voiceSlider 0.5", "click SaveAndReturnAudio");
		float db;
		// Music at half is -7 dB in the mixer, while the pref keeps the slider's 0.5.
		Assert.True(LevelRig.Drums.GetFloat("musicVol", out db) && db == -7f && PlayerPrefs.GetFloat("musicVol", 0f) == 0.5f);
		// Voice at half is -10 dB, as the menu's Start sets it from the saved value after a restart.
		Assert.True(LevelRig.Main.GetFloat("voiceVol", out db) && db == -10f);
		// Slot 9 is Jump; its label waits for a key until G is pressed.
		Play("click OnVControlsOptions", "slide mouseSensitivity 0.9", "click OnPickKeyToChange 9");
		Assert.Contains("[label] Jump: Press button", Out.ToString());
		Play("key G");
		Assert.EndsWith("[label] Jump: G\n", Out.ToString().Replace("\r", ""));
		// Slot 0 is Attack, bound with a downward scroll, and the gamepad scheme is chosen before
		// the pref checks.
		Play("click OnPickKeyToChange 0", "scroll -1", "click SaveAndReturnControls", "click OnGamepadControlScheme");
		Assert.Equal(new[] {"G", "WheelDown"}, new[] {PlayerPrefs.GetString("Jump"), PlayerPrefs.GetString("Attack")});
		// The sensitivity slider at 0.9 is saved as 10.
		Assert.Equal(10, PlayerPrefs.GetInt("mouseSensitivity"));
		Input.SetKey(KeyCode.G, true);
		Input.SetKey(KeyCode.JoystickButton19, true);
		EngineHost.Step();
		// Both held keys, G and joystick button 19, are read through vp_Input after one Step.
		Assert.True(vp_Input.GetButton("Jump") && vp_Input.GetButton("Attack"));
		Assert.Equal(1, PlayerPrefs.GetInt("Joystick"));

		Load(0);
		// Out is cleared so that only the reloaded menu's lines are matched.
		Out.GetStringBuilder().Clear();
		Play("click OnOptionsButton");
		Assert.Contains("[label] Jump: G", Out.ToString());
		Assert.Contains("[sprite] fullscreenSprite: OnOff_Inactive", Out.ToString());
		MainMenuController mm = Object.FindObjectOfType<MainMenuController>();
		Assert.Equal(0.5f, mm.musicSlider.value);
		// The keyboard marker is off because the gamepad scheme was saved.
		Assert.False(mm.keyboardChosen.enabled);
	}

	[Fact]
	public void MouseButton4BindsAWeaponKeptAfterRestart()
	{
		// Slot 12 is SetWeapon1; mouse button 3 is stored as MB4.
		Play("click OnOptionsButton", "click OnVControlsOptions", "click OnPickKeyToChange 12", "key Mouse3", "click SaveAndReturnControls");
		Assert.Equal("MB4", PlayerPrefs.GetString("SetWeapon1"));
		Load(1);
		// Weapon 1 is given so the bound key has a weapon to switch to.
		PlayerScript.instance.weapons[1].have = true;
		Play("wait 0.5", "key Alpha2", "wait 0.3");
		Assert.Equal(2, PlayerScript.instance.m_Player.CurrentWeaponIndex.Get());
		Play("key Mouse3", "wait 0.3");
		Assert.Equal(1, PlayerScript.instance.m_Player.CurrentWeaponIndex.Get());
		// Back to Alpha1 for later tests, which share these bindings.
		vp_Input.ChangeButtonKey("SetWeapon1", KeyCode.Alpha1);
	}

	[Fact]
	public void NewCampaignForgetsTheOldGamesSave()
	{
		PlayerPrefs.SetString("Autosave3-2", "s32");
		PlayerPrefs.SetString("LastSave", "Autosave3-2");
		// Starting a new campaign over an existing LastSave removes that key.
		Play("click OnStageSelect", "click NextDifficulty", "click OnStartNewCampaign", "wait 2", "click StartAlready", "wait 1");
		Assert.False(PlayerPrefs.HasKey("LastSave"));
		// Kills the player so that the death menu's continue can be clicked.
		PlayerScript.instance.m_Player.Dead.Start(0f);
		Play("wait 1", "click OnContinueFromLastCheckpoint", "wait 2");
		// With no save to return to, continue restarts level 1 at the raised difficulty of 2.
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(2, LevelManagerBase.instance.currentDifficulty);
	}

	[Fact]
	public void OneRaiseInANewCampaignReachesLevel2()
	{
		// The difficulty is raised from the pause options inside the level, after the campaign has
		// started at Normal.
		Play("click OnStageSelect", "click OnStartNewCampaign", "wait 2", "click StartAlready", "wait 1", "key Escape", "click OnOptionsButton", "click RaiseDifficulty");
		Assert.EndsWith("[label] difficultyLabel: Normal(Hard)\n", Out.ToString().Replace("\r", ""));
		Play("click SaveAndReturn", "key Escape", "click OnNextLevel", "wait 2");
		Assert.Equal(2, Application.loadedLevel);
		// The raise carries into level 2 as difficulty 2.
		Assert.Equal(2, LevelManagerBase.instance.currentDifficulty);
	}

	[Fact]
	public void RebindingForwardRetiresW()
	{
		// Slot 2 is the forward key, rebound here to I.
		Play("click OnOptionsButton", "click OnVControlsOptions", "click OnPickKeyToChange 2", "key I", "click SaveAndReturnControls");
		Load(1);
		Play("wait 0.3", "hold W 1");
		// Holding W no longer moves the player along z, checked to 3 places.
		Assert.Equal(0f, PlayerScript.instance.transform.position.z, 3);
		Play("hold I 1");
		Assert.Equal(5f, PlayerScript.instance.transform.position.z, 1);
		// The bindings outlive the scene: W again for the next tests.
		vp_Input.ChangeAxis("Vertical", KeyCode.W, KeyCode.S);
	}

	[Fact]
	public void ExitEndsTheProgram()
	{
		// Start.dll sits next to the assembly that defines Hands and runs as its own dotnet
		// process, pointed at this test's prefs file.
		string dll = Path.Combine(Path.GetDirectoryName(typeof(Hands).Assembly.Location), "Start.dll");
		ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + dll + "\"") {RedirectStandardInput = true, RedirectStandardOutput = true};
		psi.Environment["UNITY_PLAYERPREFS"] = PrefsFile;
		using (Process p = Process.Start(psi))
		{
			// The language click follows the exit, and closing input ends the script.
			p.StandardInput.Write("click OnExitButton\nclick OnRussianLanguage\n");
			p.StandardInput.Close();
			// Reading all output before WaitForExit keeps a full pipe from blocking the child
			// process.
			string seen = p.StandardOutput.ReadToEnd();
			Assert.True(p.WaitForExit(30000));
			Assert.Contains("[label] story1Label: You", seen);
			// No Russian text appears, because the program ended before it read the language
			// click.
			Assert.DoesNotContain("Ты", seen);
			Assert.NotEqual(0, p.ExitCode);
		}
	}
}
