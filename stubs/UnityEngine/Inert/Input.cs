// Stand-in for the Unity engine (UnityEngine.dll): Input, where nothing is ever pressed.
namespace UnityEngine
{
	public static class Input
	{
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
			return false;
		}

		public static bool GetKeyDown(string a_name)
		{
			return false;
		}

		public static bool GetKeyDown(KeyCode a_key)
		{
			return false;
		}

		public static string[] GetJoystickNames()
		{
			return new string[0];
		}
	}
}
