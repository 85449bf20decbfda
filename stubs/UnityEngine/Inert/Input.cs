// Stand-in for the Unity engine (UnityEngine.dll): Input; a key the host presses (Host.PressKey) is down and held for one frame, nothing else is ever pressed.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly HashSet<string> s_pressed = new HashSet<string>();
		internal static readonly HashSet<string> s_down = new HashSet<string>();

		public static bool GetButton(string a_name)
		{
			return false;
		}

		public static float GetAxis(string a_name)
		{
			return 0f;
		}

		public static bool GetKey(string a_name)
		{
			return s_down.Contains(a_name);
		}

		public static bool GetKeyDown(string a_name)
		{
			return s_down.Contains(a_name);
		}

		public static bool GetKeyDown(KeyCode a_key)
		{
			return s_down.Contains(a_key.ToString());
		}

		public static string[] GetJoystickNames()
		{
			return new string[0];
		}
	}
}
