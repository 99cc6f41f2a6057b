// Stand-in for NGUI HUD Text: HUDText.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
	public class Entry
	{
		public string text;
		public Color color;
		public float timeLeft;
	}

	public readonly List<Entry> list = new List<Entry>();

	public void Add(object obj, Color c, float stayDuration = 0f)
	{
		string text = obj != null ? obj.ToString() : "";
		list.Add(new Entry { text = text, color = c, timeLeft = stayDuration });
		EngineHost.Print("[hud] " + text);
	}

	void Update()
	{
		// HUD Text runs on real time, so messages leave while the game is paused too.
		for (int i = list.Count - 1; i >= 0; i--)
			if ((list[i].timeLeft -= Time.unscaledDeltaTime) < 0f) list.RemoveAt(i);
	}
}
