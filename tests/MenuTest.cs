using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts at scene 0 of the campaign (or of the Rumble game) with empty PlayerPrefs (a temp file) and plays
/// lines as a player does.
/// </summary>
public abstract class MenuTest : IDisposable
{
	protected static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "menu-tests-" + Environment.ProcessId + ".json");
	protected readonly StringWriter Out = new StringWriter(), Err = new StringWriter();
	readonly Hands hands;

	static MenuTest()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", PrefsFile);
	}

	protected MenuTest(bool rumble = false)
	{
		PlayerPrefs.DeleteAll();
		SteamManager.Unlocked.Clear();
		EngineHost.Out = Out;
		hands = new Hands {Err = Err};
		Scenes.RegisterAll(rumble);
		Load(0);
	}

	/// <summary>
	/// Loads the scene; an invincible player lives through a level's fights while a test walks its flow.
	/// </summary>
	protected void Load(int scene, bool invincible = false)
	{
		EngineHost.Reset();
		EngineHost.LoadScene(scene);
		EngineHost.Step();
		if (invincible) PlayerScript.instance.invincible = true;
	}

	protected void Play(params string[] lines)
	{
		foreach (string line in lines) hands.Do(line);
		Assert.Equal("", Err.ToString());
		Assert.DoesNotContain("[log] Exception", Out.ToString());
	}

	protected static bool Active(string name)
	{
		return GameObject.Find(name) != null;
	}

	/// <summary>
	/// The save string that the hand-over object carried into the scene now loaded.
	/// </summary>
	protected static string HandedOver()
	{
		LevelSettingsObject o = UnityEngine.Object.FindObjectOfType<LevelSettingsObject>();
		return (string)typeof(LevelSettingsObject).GetField("savedData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	}

	public void Dispose()
	{
		EngineHost.Reset();
		EngineHost.Out = Console.Out;
		File.Delete(PrefsFile);
	}
}
