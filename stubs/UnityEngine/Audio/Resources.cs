// Stand-in for the Unity engine (UnityEngine.dll): Resources (no asset files: folders answer blank placeholder AudioClips).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		public const int FolderClips = 6;
		public const float ClipSeconds = 8f;
		static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object[]> s_Folders = new Dictionary<string, Object[]>();
		// hosts may register what a path holds
		public static void Register(string path, Object asset) { s_Assets[path] = asset; }
		public static void RegisterFolder(string path, params Object[] assets) { s_Folders[path] = assets; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (s_Assets.TryGetValue(path, out Object o) && systemTypeInstance.IsInstanceOfType(o)) return o;
			if (systemTypeInstance == typeof(AudioClip)) return s_Assets[path] = AudioClip.Create(path, (int)(ClipSeconds * 44100), 2, 44100, false);
			return null;
		}
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }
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
