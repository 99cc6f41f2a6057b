// Stand-in for the Unity engine (UnityEngine.dll): Application, PlayerPrefs, Screen, QualitySettings, Cursor, Debug, SendMessageOptions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

	internal static class Settings
	{
		internal static void Reset()
		{
			Application.s_Level = -1; Application.s_LevelName = "";
			PlayerPrefs.s_Data = null;
			Screen.s_Width = 1920; Screen.s_Height = 1080; Screen.fullScreen = true;
			QualitySettings.s_Level = 5;
			Cursor.lockState = CursorLockMode.None; Cursor.visible = true;
		}
	}

	public static class Application
	{
		internal static int s_Level = -1;
		internal static string s_LevelName = "";
		/// <summary>
		/// Always false in this stub; Unity returns true when running inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static int loadedLevel { get { return s_Level; } }
		public static string loadedLevelName { get { return s_LevelName; } }
		public static void LoadLevel(int index) { var s = Engine.FindScene(index, null); if (s.HasValue) Engine.pendingLoad = s; }
		public static AsyncOperation LoadLevelAsync(int index) { return Async(index, null); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Async(-1, levelName); }
		static AsyncOperation Async(int index, string name)
		{
			var op = new AsyncOperation { m_Index = index, m_Name = name };
			if (Engine.FindScene(index, name).HasValue) Engine.asyncOps.Add(op);
			return op;
		}
	}

	public static class PlayerPrefs
	{
		internal sealed class Data
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}
		internal static Data s_Data;
		static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals, WriteIndented = true };
		static string FilePath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
				return string.IsNullOrEmpty(p) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity-standin", "PlayerPrefs.json") : p;
			}
		}
		static Data D
		{
			get
			{
				if (s_Data != null) return s_Data;
				try { if (File.Exists(FilePath)) s_Data = JsonSerializer.Deserialize<Data>(File.ReadAllText(FilePath), s_Options); } catch (Exception) { }
				return s_Data ??= new Data();
			}
		}
		static void Write()
		{
			try
			{
				string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
				if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
				File.WriteAllText(FilePath, JsonSerializer.Serialize(D, s_Options));
			}
			catch (Exception e) { Debug.LogWarning("PlayerPrefs: " + e.Message); }
		}
		static void Remove(string key) { D.ints.Remove(key); D.floats.Remove(key); D.strings.Remove(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return D.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { return D.floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return D.strings.TryGetValue(key, out string v) ? v : defaultValue; }
		/// <summary>
		/// Every Set call writes the whole JSON file at once here; Unity keeps changes in memory
		/// until Save or a normal quit.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key); D.ints[key] = value; Write(); }
		public static void SetFloat(string key, float value) { Remove(key); D.floats[key] = value; Write(); }
		public static void SetString(string key, string value) { Remove(key); D.strings[key] = value ?? ""; Write(); }
		public static bool HasKey(string key) { return D.ints.ContainsKey(key) || D.floats.ContainsKey(key) || D.strings.ContainsKey(key); }
		public static void DeleteAll() { s_Data = new Data(); Write(); }
		public static void Save() { Write(); }
		public static void DeleteKey(string key) { Remove(key); Write(); }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		internal static int s_Width = 1920, s_Height = 1080;
		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static bool fullScreen { get; set; } = true;
		public static Resolution[] resolutions
		{
			get
			{
				// A fixed list here; Unity lists the modes the monitor supports.
				return new[] { R(1024, 768), R(1280, 720), R(1366, 768), R(1600, 900), R(1920, 1080) };
			}
		}
		static Resolution R(int w, int h) { return new Resolution { width = w, height = h, refreshRate = 60 }; }
		public static Resolution currentResolution { get { return R(s_Width, s_Height); } }
		/// <summary>
		/// The size changes at once here; Unity applies a resolution change only after the current
		/// frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { s_Width = width; s_Height = height; fullScreen = fullscreen; }
	}

	public static class QualitySettings
	{
		internal static int s_Level = 5;
		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int GetQualityLevel() { return s_Level; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = Math.Max(0, Math.Min(5, index)); }
	}

	public static class Cursor
	{
		public static CursorLockMode lockState { get; set; }
		public static bool visible { get; set; } = true;
	}

	public static class Debug
	{
		static string S(object message) { return message == null ? "Null" : message.ToString(); }
		public static void Log(object message) { EngineHost.Print("[log] " + S(message)); }
		/// <summary>
		/// Warnings and errors print exactly like Log here, with the same [log] prefix; Unity keeps
		/// their log types apart.
		/// </summary>
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message) { Log(message); }
		public static void LogException(Exception exception) { Messages.LogException(exception); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}
}
