// Stand-in for the Unity engine (UnityEngine.dll): AudioSource, AudioClip, AudioSettings (silent: only play state and timing are kept).
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		[NonSerialized] int m_Samples, m_Channels = 1, m_Frequency = 44100;
		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
		public int samples { get { return m_Samples; } }
		public int channels { get { return m_Channels; } }
		public int frequency { get { return m_Frequency; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { m_Name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };
		}
	}

	public static class AudioSettings
	{
		public static double dspTime { get { return Engine.unscaledTime; } }
		public static int outputSampleRate { get { return 48000; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, spatialBlend, panStereo, minDistance = 1f, maxDistance = 500f, dopplerLevel = 1f;
		public bool loop, mute, playOnAwake = true, ignoreListenerPause, bypassEffects;
		public int priority = 128;
		public AudioMixerGroup outputAudioMixerGroup;
		[NonSerialized] double m_Start = -1, m_End = double.PositiveInfinity;
		[NonSerialized] bool m_Paused;
		[NonSerialized] double m_PausedAt;
		[NonSerialized] AudioClip m_LastOneShot;
		[NonSerialized] float m_LastOneShotVolume;
		[NonSerialized] int m_OneShots;
		// for tests: the last clip given to PlayOneShot, its volume scale, how many one-shots were played
		public AudioClip lastOneShot { get { return m_LastOneShot; } }
		public float lastOneShotVolume { get { return m_LastOneShotVolume; } }
		public int oneShotCount { get { return m_OneShots; } }

		internal override void Internal_OnEnable() { base.Internal_OnEnable(); if (playOnAwake && clip != null) Play(); }
		static double Now { get { return AudioSettings.dspTime; } }
		public bool isPlaying
		{
			get
			{
				if (m_Start < 0 || m_Paused || clip == null) return false;
				double now = Now;
				if (now < m_Start) return false;
				if (now >= m_End) return false;
				return loop || now < m_Start + clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch));
			}
		}
		public float time
		{
			get { if (m_Start < 0 || clip == null) return 0f; double t = ((m_Paused ? m_PausedAt : Now) - m_Start) * pitch; return (float)(loop && clip.length > 0f ? t % clip.length : Math.Min(t, clip.length)); }
			set { m_Start = (m_Paused ? m_PausedAt : Now) - value / Mathf.Max(0.01f, pitch); }
		}
		public void Play() { m_Paused = false; m_Start = Now; m_End = double.PositiveInfinity; }
		public void PlayDelayed(float delay) { Play(); m_Start = Now + delay; }
		public void PlayScheduled(double time) { Play(); m_Start = time; }
		public void SetScheduledStartTime(double time) { m_Start = time; }
		public void SetScheduledEndTime(double time) { m_End = time; }
		public void Stop() { m_Start = -1; m_Paused = false; }
		public void Pause() { if (!m_Paused && m_Start >= 0) { m_Paused = true; m_PausedAt = Now; } }
		public void UnPause() { if (m_Paused) { m_Paused = false; m_Start += Now - m_PausedAt; } }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { m_LastOneShot = clip; m_LastOneShotVolume = volumeScale; m_OneShots++; }
	}
}
