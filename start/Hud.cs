using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// The in-level HUD and menus: InterfaceController with everything it reads.
/// Panels: 0 HUD, 1 upgrades, 2 pause, 3 loading, 4 death, 5 survival wave, 6 survival start, 7 survival pickups;
/// upgrade sub-panels 0 map, 1 weapons, 2 player, 3 runes; pause sub-panels 0 root, 1 options.
/// Buttons whose handlers read the clicked object's name are named by their index.
/// </summary>
public static class Hud
{
	public static InterfaceController Build(AudioMixer main, AudioMixer drums, AudioMixer rock)
	{
		GameObject root = new GameObject("UI Root");
		InterfaceController ic = root.AddComponent<InterfaceController>();
		LevelRig.Arrays(ic, "crosshairParts 4 missions 3 missionChecks 3 missionsGos 3 crosshairsType 3 upgradesSubPanels 4 upgradeSubHighs 4 " +
			"addSecondaryUpgradesSubPanels 6 rageSecondaryHighs 2 hasteSecondaryHighs 2 subdualSecondaryHighs 2 statsSliders 5 runesHighlights 6 " +
			"menuSubPanels 2 levelsMaps 12 level5MapParts 4 level8Parts 2");
		for (int i = 0; i < 12; i++) ic.levelsMaps[i].SetActive(false);
		for (int i = 0; i < 3; i++)
		{
			ic.missions[i].transform.parent = ic.missionChecks[i].transform.parent = ic.missionsGos[i].transform;
			ic.missionsGos[i].SetActive(false);
			ic.crosshairsType[i].SetActive(i == 0);
		}
		ic.menuSubPanels[1].SetActive(false);
		(ic.cooldownSprite = Wiring.Add<UISprite>(root, "cooldownSprite")).enabled = false;

		// Panels fade in and out; OnEndMenuTween deactivates the one that faded out. The black screen fades away after loading and back at the end.
		ic.panels = new TweenAlpha[8];
		for (int i = 0; i < 8; i++) ic.panels[i] = Fade(root, "panel" + i, i == 0, 0f, 1f, i == 0 ? 1f : 0f);
		ic.blackScreen = Fade(root, "blackScreen", true, 1f, 0f, 0f);
		ic.blackScreen.eventReceiver = null;
		// The damage-direction arrows and the voice message start faded out; a hit from their side fades one in.
		ic.damageDirections = new TweenAlpha[4];
		for (int i = 0; i < 4; i++) ic.damageDirections[i] = Fade(ic.panels[0].gameObject, "damageDirections" + i, true, 0f, 1f, 0f);
		ic.voiceAlpha = Fade(root, "voiceAlpha", true, 0f, 1f, 0f);
		ic.voiceAlpha.eventReceiver = null;

		// Weapons tab: mode buttons, upgrade slots "0"/"1" per mode, the 3-D models.
		foreach (string m in new[] {"rage", "haste", "subdual"})
		{
			Field(m + "Button").SetValue(ic, Button(ic.upgradesSubPanels[1], m + "Button"));
			GameObject slots = Wiring.Child(ic.upgradesSubPanels[1], m + "Slots");
			Field(m + "SecsButtons").SetValue(ic, new[] {Button(slots, "0"), Button(slots, "1")});
		}
		ic.weaponsModels = new GameObject[6];
		ic.interfaceWeaponModels = new WeaponModelGraphicsControl[6];
		ic.runeAvailableButtons = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			ic.interfaceWeaponModels[i] = PlayerRig.Model(ic.upgradesSubPanels[1], "model" + i);
			ic.weaponsModels[i] = ic.interfaceWeaponModels[i].gameObject;
			ic.weaponsModels[i].SetActive(false);
			ic.runeAvailableButtons[i] = Button(ic.upgradesSubPanels[3], i.ToString());
		}

		// Options: key binding button i (with a collider) holds the label of action i.
		string[] actions = (string[])typeof(InterfaceController).GetField("controlsNames", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ic);
		ic.keyBindingsLabels = new UILabel[19];
		for (int i = 0; i < 19; i++) ic.keyBindingsLabels[i] = Wiring.Label(Button(ic.menuSubPanels[1], i.ToString()), actions[i]);

		ic.mainAudio = main;
		ic.drumsAudio = drums;
		ic.rockAudio = rock;

		// Each part on the panel, sub-panel or screen that shows it; the boss bar shows while a boss fights.
		Wiring.Fill(root);
		Place(ic.panels[0], ic, "ammoLabel healthLabel armorLabel weaponSprite healthSlider armorSlider ammoSlider crosshairsType missionsGos bossHealth cooldownSprite textMessages BigMessages runeSlot");
		Place(ic.crosshairsType[0], ic, "crosshairParts");
		Place(ic.runeSlot, ic, "runeSlider runeActiveHighlight runeTypeSprite");
		Place(ic.panels[1], ic, "upgradesSubPanels upgradeSubHighs typeOfSubpanel highlightPanel");
		Place(ic.highlightPanel, ic, "nameLabel descriptionLabel priceLabel");
		Place(ic.upgradesSubPanels[0], ic, "mapTransformDrag");
		Place(ic.mapTransformDrag, ic, "levelsMaps playerIcon");
		Place(ic.levelsMaps[4], ic, "level5MapParts");
		Place(ic.levelsMaps[7], ic, "level8Parts");
		Place(ic.upgradesSubPanels[1], ic, "pumpEnergy nextWeapButton prevWeapButton currentEnergyLabel weaponNameLabel addSecondaryUpgradesSubPanels " +
			"rageHighight hasteHighlight subdualHighlight mainHighlight rageSecondaryHighs hasteSecondaryHighs subdualSecondaryHighs lightning explosion explParts");
		Place(ic.upgradesSubPanels[2], ic, "statsSliders coresLabel playerStatHighlight");
		Place(ic.upgradesSubPanels[3], ic, "runesHighlights runeHighlightPanel");
		Place(ic.runeHighlightPanel, ic, "runeNameLabel runeDescriptionLabel");
		Place(ic.panels[2], ic, "menuSubPanels");
		Place(ic.menuSubPanels[1], ic, "difficultiesObject resolutionLabel currentQualityLabel fullscreenSprite fovSlider fovLabel musicSlider soundSlider voiceSlider mouseSensitivity mouseInvertSprite");
		Place(ic.difficultiesObject, ic, "difficultyLabel");
		Place(ic.panels[3], ic, "loadingProgress");
		Place(ic.endScreen, ic, "secretsFoundLabel enemiesKilledLabel anotherLabel");
		Place(ic.voiceAlpha, ic, "voiceText hermitPortrait voidWalkerportrait");
		// The end screen slides in from above the screen.
		ic.endScreen.from = ic.endScreen.transform.localPosition = new Vector3(0f, Screen.height, 0f);
		ic.endScreen.enabled = false;
		ic.bossHealth.gameObject.SetActive(false);
		ic.fovSlider.eventReceiver = root;
		ic.fovSlider.functionName = "OnFOVChange";
		// The HUD is on the UI layer, which the player's controller passes through (the project's physics settings).
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = 5;
		Physics.IgnoreLayerCollision(0, 5);
		return ic;
	}

	/// <summary>
	/// Moves the objects of the named fields (single or arrays) under parent.
	/// </summary>
	static void Place(object parent, InterfaceController ic, string fields)
	{
		foreach (string f in fields.Split(' '))
		{
			object v = Field(f).GetValue(ic);
			foreach (object o in v is System.Array a ? a : new[] {v}) Tr(o).SetParent(Tr(parent), false);
		}
	}

	static Transform Tr(object o)
	{
		return o is GameObject go ? go.transform : ((Component)o).transform;
	}

	static FieldInfo Field(string name)
	{
		return typeof(InterfaceController).GetField(name);
	}

	static GameObject Button(GameObject parent, string name)
	{
		GameObject go = Wiring.Child(parent, name);
		go.AddComponent<BoxCollider>();
		go.AddComponent<UIButton>();
		return go;
	}

	static TweenAlpha Fade(GameObject root, string name, bool active, float from, float to, float factor)
	{
		TweenAlpha t = Wiring.Add<TweenAlpha>(root, name, active);
		t.gameObject.AddComponent<UIWidget>();
		t.from = from;
		t.to = to;
		t.tweenFactor = factor;
		t.enabled = false;
		t.eventReceiver = root;
		t.callWhenFinished = "OnEndMenuTween";
		return t;
	}
}
