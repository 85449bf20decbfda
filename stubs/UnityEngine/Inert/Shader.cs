// Stand-in for the Unity engine (UnityEngine.dll): Shader, keeps the global values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static Dictionary<string, object> s_globals = new Dictionary<string, object>();

		public static void SetGlobalColor(string a_name, Color a_value)
		{
			s_globals[a_name] = a_value;
		}

		public static void SetGlobalFloat(string a_name, float a_value)
		{
			s_globals[a_name] = a_value;
		}

		public static void SetGlobalTexture(string a_name, Texture a_value)
		{
			s_globals[a_name] = a_value;
		}
	}
}
