// Stand-in for the Unity engine (UnityEngine.dll): preferences kept in memory for the process.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

		public static bool HasKey(string a_key)
		{
			return s_values.ContainsKey(a_key);
		}

		public static int GetInt(string a_key, int a_defaultValue = 0)
		{
			object value;
			return s_values.TryGetValue(a_key, out value) && value is int ? (int)value : a_defaultValue;
		}

		public static void SetInt(string a_key, int a_value)
		{
			s_values[a_key] = a_value;
		}

		public static float GetFloat(string a_key, float a_defaultValue = 0f)
		{
			object value;
			return s_values.TryGetValue(a_key, out value) && value is float ? (float)value : a_defaultValue;
		}

		public static void SetFloat(string a_key, float a_value)
		{
			s_values[a_key] = a_value;
		}

		internal static void DeleteAll()
		{
			s_values.Clear();
		}
	}
}
