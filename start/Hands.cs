using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The player's hands: one action a line (click Handler [arg], key K, hold K s, mouse dx dy, scroll v, wait s, quit).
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
