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
	/// <summary>
	/// The game's mixers, assets shared by every scene: what the main menu's options set, the levels play through.
	/// </summary>
	public static readonly AudioMixer Main = new AudioMixer("Main"), Drums = new AudioMixer("Drums"), Rock = new AudioMixer("Rock");

	public static LevelRig Build()
	{
		LevelRig r = new LevelRig();
		r.Player = PlayerRig.Build();
		r.Hud = global::Hud.Build(Main, Drums, Rock);
		r.Music = MusicRig.Build(r.Player.transform, Drums, Rock);
		r.Blood = new GameObject("BloodDecalsManager").AddComponent<BloodDecalsManager>();
		// One reference puppet (enemy type 0) with the body parts every enemy prefab has, and one decal texture per shot type.
		GameObject puppet = Wiring.Child(r.Blood.gameObject, "Puppet");
		puppet.transform.position = new Vector3(0f, -50f, 0f);
		r.Blood.puppets = new[] {new BloodDecalsManager.Puppet {bodyparts = Array.ConvertAll("head upperBody lowerBody leg".Split(' '), n => Trigger(puppet, n))}};
		r.Blood.standartBodyDecals = r.Blood.shotgunBodyDecals = new[] {new Texture2D(2, 2)};
		Wiring.Fill(r.Player.gameObject, r.Hud.gameObject, r.Music.gameObject, r.Blood.gameObject);
		return r;
	}

	static Transform Trigger(GameObject parent, string name)
	{
		BoxCollider c = Wiring.Add<BoxCollider>(parent, name);
		c.isTrigger = true;
		return c.transform;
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
