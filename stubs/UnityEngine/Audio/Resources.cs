// Stand-in for the Unity engine (UnityEngine.dll): Resources (no asset files: folders answer blank placeholder AudioClips).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Any path yields FolderClips blank clips, unlike Unity, which returns only assets stored
	/// there.
	/// </summary>
	public static class Resources
	{
		public const int FolderClips = 6;
		public const float ClipSeconds = 8f;
		static readonly Dictionary<string, Object[]> s_Folders = new Dictionary<string, Object[]>();

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			if (!s_Folders.TryGetValue(path, out Object[] a))
			{
				if (systemTypeInstance != typeof(AudioClip)) return new Object[0];
				a = new Object[FolderClips];
				for (int i = 0; i < a.Length; i++) a[i] = AudioClip.Create(path + "/" + i, (int)(ClipSeconds * 44100), 2, 44100, false);
				s_Folders[path] = a;
			}
			return Array.FindAll(a, o => systemTypeInstance.IsInstanceOfType(o));
		}
	}
}
