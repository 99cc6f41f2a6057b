using System;
using UnityEngine;

/// <summary>
/// Runs the game: registers the scenes (the Rumble game's after `rumble`), loads the one asked for (0 when none is) and
/// plays the lines of standard input.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		bool rumble = args.Length > 0 && args[0] == "rumble";
		if (rumble) args = args[1..];
		Scenes.RegisterAll(rumble);
		int index;
		if (args.Length > 0 && !int.TryParse(args[0], out index)) EngineHost.LoadScene(args[0]);
		else EngineHost.LoadScene(args.Length > 0 ? int.Parse(args[0]) : 0);
		// The scene's first frame (Start) runs before the player can act.
		EngineHost.Step();

		Hands hands = new Hands();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!hands.Do(line) || EngineHost.QuitRequested) break;
		}
		EngineHost.Out.Flush();
	}
}
