using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The player's hands: one action a line (click Handler [arg], slide Slider v, key K, hold K s, mouse dx dy, scroll v, wait s,
/// look, quit).
/// </summary>
public class Hands
{
	public TextWriter Err = Console.Error;

	/// <summary>
	/// Plays one line; false when the line says quit.
	/// </summary>
	public bool Do(string line)
	{
		string[] w = line.Split(new[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		try
		{
			switch (w[0])
			{
			case "quit":
				return false;
			case "click":
				if (Click(w[1], w.Length > 2 ? w[2] : null)) EngineHost.Step();
				break;
			case "slide":
				if (Slide(w[1], Num(w[2]))) EngineHost.Step();
				break;
			case "look":
				Look();
				break;
			case "key":
				SetKey(Key(w[1]), true);
				EngineHost.Step();
				SetKey(Key(w[1]), false);
				EngineHost.Step();
				break;
			case "hold":
				SetKey(Key(w[1]), true);
				EngineHost.Run(Num(w[2]));
				SetKey(Key(w[1]), false);
				EngineHost.Step();
				break;
			case "mouse":
				Input.MoveMouse(Num(w[1]), Num(w[2]));
				EngineHost.Step();
				break;
			case "scroll":
				Input.Scroll(Num(w[1]));
				EngineHost.Step();
				break;
			case "wait":
				EngineHost.Run(Num(w[1]));
				break;
			default:
				Err.WriteLine("unknown command: " + line);
				break;
			}
		}
		catch (TargetInvocationException e)
		{
			Err.WriteLine("error in '" + line + "': " + e.InnerException);
		}
		catch (Exception e)
		{
			Err.WriteLine("bad line '" + line + "': " + e.Message);
		}
		return true;
	}

	static float Num(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static KeyCode Key(string s)
	{
		return (KeyCode)Enum.Parse(typeof(KeyCode), s, true);
	}

	static void SetKey(KeyCode k, bool down)
	{
		if (k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6) Input.SetMouseButton(k - KeyCode.Mouse0, down);
		else Input.SetKey(k, down);
	}

	/// <summary>
	/// Sets the shown slider's value as a drag does (its change handler runs).
	/// </summary>
	bool Slide(string name, float value)
	{
		GameObject go = GameObject.Find(name);
		UISlider s = go != null ? go.GetComponent<UISlider>() : null;
		if (s == null)
		{
			Err.WriteLine("no slider: " + name);
			return false;
		}
		s.value = value;
		return true;
	}

	/// <summary>
	/// Prints what is on screen now: each shown UI object (active, on the screen, and neither disabled nor at alpha 0 up its parents) with
	/// its value, and each music source that plays, with its clip (and its mixer's music volume once set).
	/// </summary>
	static void Look()
	{
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			if (t.parent == null && (t.gameObject.GetComponentInChildren<UIRect>(true) != null || t.gameObject.GetComponentInChildren<UIWidgetContainer>(true) != null)) Look(t, t.name, Vector3.zero);
		foreach (MusicManager mm in UnityEngine.Object.FindObjectsOfType<MusicManager>())
			foreach (AudioSource a in mm.GetComponentsInChildren<AudioSource>())
			{
				float db;
				if (a.isPlaying && a.volume > 0f)
					EngineHost.Print("[look] music " + a.name + ": " + a.clip.name + (a.outputAudioMixerGroup != null && a.outputAudioMixerGroup.audioMixer.GetFloat("musicVol", out db) ? " at " + db.ToString("0.#", CultureInfo.InvariantCulture) + " dB" : ""));
			}
	}

	/// <summary>Prints t and its children that are on the screen; at is the sum of its parents' offsets.</summary>
	static void Look(Transform t, string path, Vector3 at)
	{
		UIRect r = t.GetComponent<UIRect>();
		Vector3 p = t.localPosition;
		if (!t.gameObject.activeSelf || r != null && (!r.enabled || r.alpha <= 0f)) return;
		at += p;
		if (Mathf.Abs(at.x) * 2f < Screen.width && Mathf.Abs(at.y) * 2f < Screen.height) Print(t, path, p);
		for (int i = 0; i < t.childCount; i++) Look(t.GetChild(i), path + "/" + t.GetChild(i).name, at);
	}

	static void Print(Transform t, string path, Vector3 p)
	{
		string v = "";
		UILabel l = t.GetComponent<UILabel>();
		UISprite s = t.GetComponent<UISprite>();
		UIProgressBar b = t.GetComponent<UIProgressBar>();
		if (l != null) v += " " + l.text;
		if (s != null) v += " " + s.spriteName + (s.fillAmount < 1f ? " " + s.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) : "");
		if (b != null) v += " " + b.value.ToString("0.##", CultureInfo.InvariantCulture);
		float z = t.localEulerAngles.z;
		if (p != Vector3.zero || z != 0f) v += string.Format(CultureInfo.InvariantCulture, " at ({0:0.##}, {1:0.##}) rot {2:0}", p.x, p.y, z);
		EngineHost.Print("[look] " + path + (v == "" ? "" : ":" + v));
	}

	/// <summary>
	/// Calls the public handler on the scene's component that has it, as an NGUI button does; a GameObject
	/// argument is the active object of that name (the button itself), else a blank one of that name.
	/// </summary>
	bool Click(string handler, string arg)
	{
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			foreach (MonoBehaviour mb in t.GetComponents<MonoBehaviour>())
			{
				foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
				{
					ParameterInfo[] ps = m.GetParameters();
					if (m.Name != handler || ps.Length != (arg == null ? 0 : 1)) continue;
					object[] a = new object[ps.Length];
					if (arg != null) a[0] = ps[0].ParameterType == typeof(GameObject) ? (GameObject.Find(arg) ?? new GameObject(arg)) : Convert.ChangeType(arg, ps[0].ParameterType, CultureInfo.InvariantCulture);
					m.Invoke(mb, a);
					return true;
				}
			}
		}
		Err.WriteLine("no handler: " + handler);
		return false;
	}
}
