// Stand-in for the Unity engine (UnityEngine.dll): preferences kept on disk in one plain file of the data folder
// (Host.DataPath), a line a key: its type, its value and the key, which runs to the end of the line.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.txt";

		private static Dictionary<string, object> s_values;

		private static Dictionary<string, object> Values
		{
			get
			{
				if (s_values == null)
				{
					s_values = new Dictionary<string, object>();
					string path = Path.Combine(Host.DataPath, FileName);
					if (File.Exists(path))
					{
						foreach (string line in File.ReadAllLines(path))
						{
							string[] parts = line.Split(new[] { ' ' }, 3);
							s_values[parts[2]] = parts[0] == "int" ? (object)int.Parse(parts[1], CultureInfo.InvariantCulture) : float.Parse(parts[1], CultureInfo.InvariantCulture);
						}
					}
				}
				return s_values;
			}
		}

		public static bool HasKey(string a_key)
		{
			return Values.ContainsKey(a_key);
		}

		public static int GetInt(string a_key, int a_defaultValue = 0)
		{
			object value;
			return Values.TryGetValue(a_key, out value) && value is int ? (int)value : a_defaultValue;
		}

		public static void SetInt(string a_key, int a_value)
		{
			Set(a_key, a_value);
		}

		public static float GetFloat(string a_key, float a_defaultValue = 0f)
		{
			object value;
			return Values.TryGetValue(a_key, out value) && value is float ? (float)value : a_defaultValue;
		}

		public static void SetFloat(string a_key, float a_value)
		{
			Set(a_key, a_value);
		}

		private static void Set(string a_key, object a_value)
		{
			Values[a_key] = a_value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in s_values)
			{
				lines.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", pair.Value is int ? "int" : "float", pair.Value, pair.Key));
			}
			File.WriteAllLines(Path.Combine(Directory.CreateDirectory(Host.DataPath).FullName, FileName), lines);
		}

		/// <summary>
		/// Forgets the values read, so that the next use reads the file of the data folder again.
		/// </summary>
		internal static void Forget()
		{
			s_values = null;
		}
	}
}
