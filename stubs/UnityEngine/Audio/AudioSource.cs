// Stand-in for the Unity engine (UnityEngine.dll): AudioSource, AudioClip, AudioSettings (silent: only play state and timing are kept).
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
	/// <summary>
	/// No sound plays: isPlaying is worked out from start time, clip length and pitch, and
	/// PlayOneShot does nothing, unlike Unity's, which plays the clip.
	/// </summary>
	public sealed class AudioClip : Object
	{
		[NonSerialized] int m_Samples, m_Channels = 1, m_Frequency = 44100;
		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { m_Name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };
		}
	}

	public static class AudioSettings
	{
		public static double dspTime { get { return Engine.unscaledTime; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, playOnAwake = true;
		public AudioMixerGroup outputAudioMixerGroup;
		[NonSerialized] double m_Start = -1;

		internal override void Internal_OnEnable() { base.Internal_OnEnable(); if (playOnAwake && clip != null) Play(); }
		static double Now { get { return AudioSettings.dspTime; } }
		public bool isPlaying
		{
			get
			{
				if (m_Start < 0 || clip == null) return false;
				double now = Now;
				if (now < m_Start) return false;
				return loop || now < m_Start + clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch));
			}
		}
		public void Play() { m_Start = Now; }
		public void PlayDelayed(float delay) { Play(); m_Start = Now + delay; }
		public void Stop() { m_Start = -1; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}
}
