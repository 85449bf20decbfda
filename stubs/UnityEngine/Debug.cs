// Stand-in for the Unity engine (UnityEngine.dll): log messages to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object a_message, Object a_context = null)
		{
			Console.WriteLine(a_message);
		}

		public static void LogWarning(object a_message, Object a_context = null)
		{
			Console.Error.WriteLine("Warning: " + a_message);
		}

		public static void LogError(object a_message, Object a_context = null)
		{
			Console.Error.WriteLine("Error: " + a_message);
		}

		public static void LogException(Exception a_exception)
		{
			Console.Error.WriteLine("Exception: " + a_exception);
		}

		/// <summary>
		/// Does nothing, unlike Unity, which pauses the editor.
		/// </summary>
		public static void Break()
		{
		}
	}
}
