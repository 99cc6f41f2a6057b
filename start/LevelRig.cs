using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// What every level scene holds besides its level manager: the player, the HUD, the music and the blood decals manager.
/// A level builder calls Build, places the player, adds its manager and then Wiring.Fill over its own roots.
/// </summary>
public class LevelRig
{
	public PlayerScript Player;
	public InterfaceController Hud;
	public MusicManager Music;
	public BloodDecalsManager Blood;

	public static LevelRig Build()
	{
		AudioMixer drums = new AudioMixer("Drums"), rock = new AudioMixer("Rock");
		LevelRig r = new LevelRig();
		r.Player = PlayerRig.Build();
		r.Hud = global::Hud.Build(new AudioMixer("Main"), drums, rock);
		r.Music = MusicRig.Build(r.Player.transform, drums, rock);
		r.Blood = new GameObject("BloodDecalsManager").AddComponent<BloodDecalsManager>();
		Wiring.Fill(r.Player.gameObject, r.Hud.gameObject, r.Music.gameObject, r.Blood.gameObject);
		return r;
	}

	/// <summary>
	/// Sets owner's array fields from a table "field length field length ..." (see Wiring.Array).
	/// </summary>
	public static void Arrays(Component owner, string table)
	{
		string[] w = table.Split(' ');
		for (int i = 0; i < w.Length; i += 2)
		{
			Type t = owner.GetType().GetField(w[i]).FieldType.GetElementType();
			typeof(Wiring).GetMethod("Array").MakeGenericMethod(t).Invoke(null, new object[] {owner, w[i], int.Parse(w[i + 1])});
		}
	}
}
