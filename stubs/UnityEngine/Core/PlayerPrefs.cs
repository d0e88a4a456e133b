// Stand-in for Unity's PlayerPrefs (UnityEngine): typed key/value pairs kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, string[]> values;
		static string loadedFrom;

		// Read lazily, and again when persistentDataPath has changed (tests give each their own folder).
		static Dictionary<string, string[]> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (values == null || file != loadedFrom)
				{
					loadedFrom = file;
					values = File.Exists(file)
						? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file))
						: new Dictionary<string, string[]>();
				}
				return values;
			}
		}

		static string Get(string key, string type)
		{
			return Values.TryGetValue(key, out string[] v) && v[0] == type ? v[1] : null;
		}

		static void Set(string key, string type, string value)
		{
			Values[key] = new[] { type, value };
			// Every set writes the whole file straight away, unlike Unity, which keeps changes in
			// memory until Save is called or the application quits normally.
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v = Get(key, "int");
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key, "string") ?? defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "string", value); }

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void Save()
		{
			Dictionary<string, string[]> v = Values;
			File.WriteAllText(loadedFrom, JsonSerializer.Serialize(v));
		}

		internal static void Reset()
		{
			values = null;
			loadedFrom = null;
		}
	}
}
