// Stand-in for the Unity engine (UnityEngine.dll): the running player; level loads happen at the end of the frame.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string streamingAssetsPath { get { return Folder("StreamingAssets"); } }
		public static string loadedLevelName { get; internal set; } = "";
		public static ThreadPriority backgroundLoadingPriority { get; set; }

		private static string Folder(string a_name)
		{
			return Directory.CreateDirectory(Path.Combine(Host.DataPath, a_name)).FullName;
		}

		public static void LoadLevel(string a_name)
		{
			Host.QueueLevel(a_name, false, null);
		}

		public static void LoadLevelAdditive(string a_name)
		{
			Host.QueueLevel(a_name, true, null);
		}

		public static AsyncOperation LoadLevelAsync(string a_name)
		{
			AsyncOperation operation = new AsyncOperation();
			Host.QueueLevel(a_name, false, operation);
			return operation;
		}

		public static void Quit()
		{
			Host.QuitRequested = true;
		}

		/// <summary>
		/// Empty body: no screenshot file is written, unlike Unity.
		/// </summary>
		public static void CaptureScreenshot(string a_fileName)
		{
		}
	}
}
