// Stand-in for the Unity engine: PlayerPrefs, kept in prefs.json in the data folder (loaded on first use, written by Save).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store s_store;

		/// <summary>
		/// Unity keeps prefs in a platform location such as the Windows registry, not in
		/// persistentDataPath.
		/// </summary>
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

		static Store Data
		{
			get
			{
				if (s_store == null)
				{
					s_store = new Store();
					string path = FilePath;
					if (File.Exists(path))
					{
						try
						{
							Store loaded = JsonSerializer.Deserialize<Store>(File.ReadAllText(path));
							if (loaded != null) s_store = loaded;
						}
						catch (JsonException)
						{
						}
						if (s_store.ints == null) s_store.ints = new Dictionary<string, int>();
						if (s_store.floats == null) s_store.floats = new Dictionary<string, float>();
						if (s_store.strings == null) s_store.strings = new Dictionary<string, string>();
					}
				}
				return s_store;
			}
		}

		/// <summary>Drops the values in memory (unsaved ones are lost); the next use reads prefs.json of the current data folder.</summary>
		internal static void Reset() { s_store = null; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Store d = Data;
			d.floats.Remove(key);
			d.strings.Remove(key);
			d.ints[key] = value;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			float v;
			return Data.floats.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Store d = Data;
			d.ints.Remove(key);
			d.strings.Remove(key);
			d.floats[key] = value;
		}


		/// <summary>Writes prefs.json.</summary>
		public static void Save()
		{
			// Unity also writes prefs to disk on application quit; here only Save writes them, so
			// values set without a later Save are lost when the process ends.
			string json = JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true });
			File.WriteAllText(FilePath, json);
		}
	}
}
