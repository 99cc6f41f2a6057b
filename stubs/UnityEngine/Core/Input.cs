// Stand-in for the Unity engine (UnityEngine.dll): Input, fed by the host between frames.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public static class Input
	{
		const int N = 512;
		static bool[] s_Next = new bool[N], s_Cur = new bool[N], s_Prev = new bool[N];
		static readonly Dictionary<string, bool> s_NextButtons = new Dictionary<string, bool>(), s_Buttons = new Dictionary<string, bool>(), s_PrevButtons = new Dictionary<string, bool>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static float s_PendingX, s_PendingY, s_PendingScroll, s_MouseX, s_MouseY, s_Scroll;
		static Vector3 s_MousePosition;
		static string s_InputString = "";
		static bool s_AnyKey;

		// ---- host side ----
		public static void SetKey(KeyCode key, bool down) { s_Next[(int)key] = down; }
		public static void SetMouseButton(int button, bool down) { s_Next[(int)KeyCode.Mouse0 + button] = down; }
		public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }
		public static void SetButton(string buttonName, bool down) { s_NextButtons[buttonName] = down; }
		public static void MoveMouse(float dx, float dy) { s_PendingX += dx; s_PendingY += dy; }
		public static void Scroll(float delta) { s_PendingScroll += delta; }
		public static void SetMousePosition(Vector3 position) { s_MousePosition = position; }

		internal static void NextFrame()
		{
			var t = s_Prev; s_Prev = s_Cur; s_Cur = t;
			Array.Copy(s_Next, s_Cur, N);
			s_PrevButtons.Clear();
			foreach (var kv in s_Buttons) s_PrevButtons[kv.Key] = kv.Value;
			s_Buttons.Clear();
			foreach (var kv in s_NextButtons) s_Buttons[kv.Key] = kv.Value;
			s_MouseX = s_PendingX; s_MouseY = s_PendingY; s_Scroll = s_PendingScroll;
			s_PendingX = s_PendingY = s_PendingScroll = 0f;
			var sb = new StringBuilder();
			s_AnyKey = false;
			for (int k = 1; k < N; k++)
			{
				if (!s_Cur[k]) continue;
				s_AnyKey = true;
				if (s_Prev[k]) continue;
				// Only newly pressed a to z, 0 to 9 and space keys reach inputString here, always
				// in lower case; Unity also gives upper case with Shift, punctuation, a backspace
				// character and a newline for return.
				if (k >= 'a' && k <= 'z' || k >= '0' && k <= '9' || k == ' ') sb.Append((char)k);
			}
			s_InputString = sb.ToString();
		}
		internal static void Reset()
		{
			Array.Clear(s_Next, 0, N); Array.Clear(s_Cur, 0, N); Array.Clear(s_Prev, 0, N);
			s_NextButtons.Clear(); s_Buttons.Clear(); s_PrevButtons.Clear(); s_Axes.Clear();
			s_PendingX = s_PendingY = s_PendingScroll = s_MouseX = s_MouseY = s_Scroll = 0f;
			s_MousePosition = Vector3.zero; s_InputString = ""; s_AnyKey = false;
		}

		// ---- game side ----
		public static bool GetKey(KeyCode key) { return s_Cur[(int)key]; }
		public static bool GetKeyDown(KeyCode key) { return s_Cur[(int)key] && !s_Prev[(int)key]; }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetButton(string buttonName) { return s_Buttons.TryGetValue(buttonName, out bool b) && b; }
		public static bool GetButtonDown(string buttonName) { return GetButton(buttonName) && !(s_PrevButtons.TryGetValue(buttonName, out bool b) && b); }
		public static float GetAxis(string axisName)
		{
			switch (axisName)
			{
				case "Mouse X": return s_MouseX;
				case "Mouse Y": return s_MouseY;
				case "Mouse ScrollWheel": return s_Scroll;
			}
			if (s_Axes.TryGetValue(axisName, out float v) && v != 0f) return v;
			// Horizontal and Vertical jump straight to -1, 0 or 1 here, while Unity's default axes
			// ease toward their target by their gravity and sensitivity settings.
			if (axisName == "Horizontal") return Dir(KeyCode.D, KeyCode.RightArrow) - Dir(KeyCode.A, KeyCode.LeftArrow);
			if (axisName == "Vertical") return Dir(KeyCode.W, KeyCode.UpArrow) - Dir(KeyCode.S, KeyCode.DownArrow);
			return 0f;
		}
		static float Dir(KeyCode a, KeyCode b) { return s_Cur[(int)a] || s_Cur[(int)b] ? 1f : 0f; }
		public static bool anyKey { get { return s_AnyKey; } }
		public static string inputString { get { return s_InputString; } }
		public static Vector3 mousePosition { get { return s_MousePosition; } }
	}
}
