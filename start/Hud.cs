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
		LevelRig.Arrays(ic, "crosshairParts 4 damageDirections 4 missions 3 missionChecks 3 missionsGos 3 crosshairsType 3 upgradesSubPanels 4 upgradeSubHighs 4 " +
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
		return ic;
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
		t.from = from;
		t.to = to;
		t.tweenFactor = factor;
		t.enabled = false;
		t.eventReceiver = root;
		t.callWhenFinished = "OnEndMenuTween";
		return t;
	}
}
