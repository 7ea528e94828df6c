// Stand-in for UnityEngine.PlayerPrefs: real, kept in PlayerPrefs.json under
// Application.persistentDataPath and written on each change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Only SetInt, GetInt with a default and Save are here; Unity also has floats, strings,
	/// HasKey, DeleteKey and DeleteAll.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> s_Values;
		static string s_File;

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (s_Values == null || s_File != file)
				{
					s_File = file;
					s_Values = File.Exists(file)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file))
						: new Dictionary<string, JsonElement>();
				}
				return s_Values;
			}
		}

		static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }

		public static int GetInt(string key, int defaultValue)
		{
			JsonElement v;
			return Values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;
		}

		public static void Save()
		{
			File.WriteAllText(s_File ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Values));
		}

		internal static void ResetState()
		{
			s_Values = null;
			s_File = null;
		}
	}
}
