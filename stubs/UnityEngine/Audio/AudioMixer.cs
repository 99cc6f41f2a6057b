// Stand-in for the Unity engine (UnityEngine.dll): AudioMixer and AudioMixerGroup (exposed parameters kept by name).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();
		readonly List<AudioMixerGroup> m_Groups = new List<AudioMixerGroup>();
		public AudioMixer() : this("AudioMixer") { }
		public AudioMixer(string name) { m_Name = name; }
		public bool SetFloat(string name, float value) { m_Params[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return m_Params.TryGetValue(name, out value); }
		// groups whose name contains subPath; when none matches, a group of that name is made (so [0] always works)
		public AudioMixerGroup[] FindMatchingGroups(string subPath)
		{
			var r = m_Groups.FindAll(g => g.m_Name.Contains(subPath));
			if (r.Count == 0) { var g = AddGroup(subPath); r.Add(g); }
			return r.ToArray();
		}
		public AudioMixerGroup AddGroup(string name) { var g = new AudioMixerGroup { m_Name = name, m_Mixer = this }; m_Groups.Add(g); return g; }
	}

	public class AudioMixerGroup : Object
	{
		internal AudioMixer m_Mixer;
		public AudioMixer audioMixer { get { return m_Mixer; } }
	}
}
