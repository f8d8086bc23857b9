// Stand-in for the game engine's PlayerPrefs (UnityEngine): string, int and float preferences kept in a JSON file (ENGINE_PREFS_FILE, else a temp-dir file), saved on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string file;

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null)
				{
					file = Environment.GetEnvironmentVariable("ENGINE_PREFS_FILE");
					if (string.IsNullOrEmpty(file))
						file = Path.Combine(Path.GetTempPath(), "engine-playerprefs.json");
					prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return prefs;
			}
		}

		static void Save()
		{
			File.WriteAllText(file, JsonSerializer.Serialize(prefs));
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Prefs.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Prefs[key] = value;
			// Every change rewrites the whole file, whereas the engine saves on quit or on
			// PlayerPrefs.Save.
			Save();
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			// All values are kept as text, so a key set with SetString("5") reads back as 5,
			// whereas the engine returns the default for a key of another type.
			return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }

		public static float GetFloat(string key, float defaultValue)
		{
			float value;
			return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static void SetFloat(string key, float value) { SetString(key, value.ToString("R", CultureInfo.InvariantCulture)); }

		public static void DeleteAll()
		{
			Prefs.Clear();
			Save();
		}
	}
}
