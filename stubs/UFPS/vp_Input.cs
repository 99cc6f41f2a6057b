// Stand-in for UFPS (Ultimate FPS): vp_Input, the rebindable buttons and axes (the game's 19 actions).
using System.Collections.Generic;
using UnityEngine;

public static class vp_Input
{
	static Dictionary<string, KeyCode> s_Buttons = new Dictionary<string, KeyCode>
	{
		{ "Attack", KeyCode.Mouse0 }, { "Secondary Attack", KeyCode.Mouse1 },
		{ "Forward", KeyCode.W }, { "Backward", KeyCode.S }, { "Left", KeyCode.A }, { "Right", KeyCode.D },
		{ "Menu", KeyCode.Escape }, { "Upgrades", KeyCode.Tab }, { "Melee", KeyCode.F }, { "Jump", KeyCode.Space },
		{ "SetPrevWeapon", KeyCode.Q }, { "SetNextWeapon", KeyCode.E },
		{ "SetWeapon1", KeyCode.Alpha1 }, { "SetWeapon2", KeyCode.Alpha2 }, { "SetWeapon3", KeyCode.Alpha3 }, { "SetWeapon4", KeyCode.Alpha4 },
		{ "SetWeapon5", KeyCode.Alpha5 }, { "SetWeapon6", KeyCode.Alpha6 }, { "SetWeapon7", KeyCode.Alpha7 }
	};

	// axis name -> { positive, negative }
	static Dictionary<string, KeyCode[]> s_Axes = new Dictionary<string, KeyCode[]>
	{
		{ "Vertical", new KeyCode[] { KeyCode.W, KeyCode.S } },
		{ "Horizontal", new KeyCode[] { KeyCode.D, KeyCode.A } }
	};

	public static bool GetButton(string button)
	{
		KeyCode k;
		// An unbound name gives false silently; UFPS logs an error.
		return s_Buttons.TryGetValue(button, out k) && Input.GetKey(k);
	}

	public static bool GetButtonDown(string button)
	{
		KeyCode k;
		return s_Buttons.TryGetValue(button, out k) && Input.GetKeyDown(k);
	}

	// the bound keys only, as for buttons
	public static float GetAxisRaw(string axis)
	{
		KeyCode[] k;
		if (!s_Axes.TryGetValue(axis, out k))
			return 0f;
		return (Input.GetKey(k[0]) ? 1f : 0f) - (Input.GetKey(k[1]) ? 1f : 0f);
	}

	public static void ChangeButtonKey(string button, KeyCode keyCode, bool save = false)
	{
		// save is ignored, so changes last only until restart; UFPS's vp_Input can store them when
		// save is true.
		s_Buttons[button] = keyCode;
	}

	public static void ChangeAxis(string n, KeyCode pk = KeyCode.None, KeyCode nk = KeyCode.None, bool save = false)
	{
		s_Axes[n] = new KeyCode[] { pk, nk };
	}
}
