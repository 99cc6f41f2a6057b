using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// The level music: MusicManager with the drum and rock players it drives (each on its own child, on the given mixers, following the player)
/// and three own crossfade sources, silent until it plays them.
/// </summary>
public static class MusicRig
{
	public static MusicManager Build(Transform player, AudioMixer drumsMixer, AudioMixer rockMixer)
	{
		GameObject root = new GameObject("MusicManager");
		MusicManager mm = root.AddComponent<MusicManager>();
		foreach (Type t in new[] {typeof(drums_script_150), typeof(rock_120), typeof(rock_180), typeof(rock_B_135)})
		{
			Component c = Wiring.Child(root, t.Name).AddComponent(t);
			foreach (FieldInfo f in t.GetFields())
			{
				if (f.FieldType == typeof(AudioMixer)) f.SetValue(c, t == typeof(drums_script_150) ? drumsMixer : rockMixer);
				if (f.Name == "Player") f.SetValue(c, player);
			}
		}
		mm.drums = root.GetComponentInChildren<drums_script_150>();
		mm.rockSlow = root.GetComponentInChildren<rock_B_135>();
		mm.rockFast = root.GetComponentInChildren<rock_180>();
		mm.rockMedium = root.GetComponentInChildren<rock_120>();
		foreach (AudioSource s in Wiring.Array<AudioSource>(mm, "selfSources", 3))
		{
			s.clip = AudioClip.Create(s.name, 1, 1, 44100, false);
			s.loop = true;
			s.playOnAwake = false;
		}
		return mm;
	}
}
