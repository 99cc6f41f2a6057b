using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every scene of the build (the campaign's or the Rumble game's) by index and name, each built in code by its builder
/// (an empty scene until one is set).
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

	static readonly List<KeyValuePair<int, string>> campaign = Game("Level", 9), rumble = Game("Rumble", 4);

	/// <summary>
	/// A game's build: the main menu at 0, its levels at 1..levels, the credits after them, the survival arenas by name.
	/// </summary>
	static List<KeyValuePair<int, string>> Game(string level, int levels)
	{
		List<KeyValuePair<int, string>> game = new List<KeyValuePair<int, string>> {new KeyValuePair<int, string>(0, "MainMenu")};
		for (int i = 1; i <= levels; ++i) game.Add(new KeyValuePair<int, string>(i, level + i));
		game.Add(new KeyValuePair<int, string>(levels + 1, "Credits"));
		foreach (string s in new[] {"Survival", "SurvivalVillage", "SurvivalBunker"}) game.Add(new KeyValuePair<int, string>(-1, s));
		return game;
	}

	/// <summary>
	/// Registers the campaign (levels 1-9, credits 10) or, with `rumbleGame`, the game the Rumble levels were made for
	/// (Rumble 1-4 at 1-4, the credits at 5, where Rumble 4's boss hands over).
	/// </summary>
	public static void RegisterAll(bool rumbleGame = false)
	{
		foreach (KeyValuePair<int, string> s in rumbleGame ? rumble : campaign)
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
