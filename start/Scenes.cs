using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every scene of the build by index and name, each built in code by its builder (an empty scene until one is set).
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Scene name -> builder; -1 marks the scenes that are loaded by name only.
	/// </summary>
	public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>
	{
		{"MainMenu", MainMenu.Build},
		{"Level1", Level1Scene.Build}, {"Level2", Level2Scene.Build}, {"Level3", Level3Scene.Build},
		{"Level4", Level4Scene.Build}, {"Level5", Level5Scene.Build}, {"Level6", Level6Scene.Build},
		{"Level7", Level7Scene.Build}, {"Level8", Level8Scene.Build}, {"Level9", Level9Scene.Build},
		{"Credits", CreditsScene.Build},
		{"Survival", SurvivalScene.Build}, {"SurvivalVillage", SurvivalVillageScene.Build}, {"SurvivalBunker", SurvivalBunkerScene.Build},
		{"Rumble1", Rumble1Scene.Build}, {"Rumble2", Rumble2Scene.Build}, {"Rumble3", Rumble3Scene.Build}, {"Rumble4", Rumble4Scene.Build},
	};

	static readonly List<KeyValuePair<int, string>> all = new List<KeyValuePair<int, string>>();

	static Scenes()
	{
		all.Add(new KeyValuePair<int, string>(0, "MainMenu"));
		for (int i = 1; i <= 9; ++i) all.Add(new KeyValuePair<int, string>(i, "Level" + i));
		all.Add(new KeyValuePair<int, string>(10, "Credits"));
		foreach (string s in new[] {"Survival", "SurvivalVillage", "SurvivalBunker"}) all.Add(new KeyValuePair<int, string>(-1, s));
		for (int i = 1; i <= 4; ++i) all.Add(new KeyValuePair<int, string>(10 + i, "Rumble" + i));
	}

	public static void RegisterAll()
	{
		foreach (KeyValuePair<int, string> s in all)
		{
			string name = s.Value;
			EngineHost.RegisterScene(s.Key, s.Value, () => Build(name));
		}
	}

	static void Build(string name)
	{
		Action build;
		if (Builders.TryGetValue(name, out build)) build();
	}
}
