// Stand-in for Unity's PlayerPrefs: a dictionary kept in a JSON file (GAME_PREFS_FILE, or the user's data folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public class PlayerPrefsException : Exception
	{
		public PlayerPrefsException(string error) : base(error) { }
	}

	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions options = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
		static Store store;
		static string loadedPath;

		static string FilePath
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("GAME_PREFS_FILE");
				return !string.IsNullOrEmpty(env) ? env : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game", "prefs.json");
			}
		}

		static Store S
		{
			get
			{
				string path = FilePath;
				// Changing GAME_PREFS_FILE makes the next access reload from the new file and drop
				// unsaved values of the old one.
				if (store != null && path == loadedPath) return store;
				loadedPath = path;
				store = null;
				try { store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options) : null; }
				catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable, starting empty: " + e.Message); }
				store = store ?? new Store();
				return store;
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return S.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return S.floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return S.strings.TryGetValue(key, out string v) ? v : defaultValue; }

		public static void SetInt(string key, int value)
		{
			DeleteKey(key);
			S.ints[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			DeleteKey(key);
			S.floats[key] = value;
		}

		public static void SetString(string key, string value)
		{
			DeleteKey(key);
			S.strings[key] = value;
		}

		public static bool HasKey(string key) { return S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			S.ints.Remove(key);
			S.floats.Remove(key);
			S.strings.Remove(key);
		}

		public static void DeleteAll()
		{
			S.ints.Clear();
			S.floats.Clear();
			S.strings.Clear();
		}

		/// <summary>
		/// Values reach the file only through this call.
		/// </summary>
		public static void Save()
		{
			Store s = S;
			string dir = Path.GetDirectoryName(loadedPath);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(loadedPath, JsonSerializer.Serialize(s, options));
		}
	}
}
