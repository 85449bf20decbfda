// Stand-in for the Unity engine (UnityEngine.dll): the host's side of the engine, which runs frames; no game line calls it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		private class LevelLoad
		{
			public string m_name;
			public bool m_additive;
			public AsyncOperation m_operation;
		}

		private static readonly List<string> s_levelNames = new List<string>();
		private static readonly Dictionary<string, Action> s_levels = new Dictionary<string, Action>();
		private static readonly List<LevelLoad> s_levelLoads = new List<LevelLoad>();
		private static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
		internal static int s_loading;

		public static string DataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "data");
		public static bool QuitRequested { get; internal set; }

		public static void RunFrames(int a_count, float a_deltaTime = 1f / 30f)
		{
			for (int i = 0; i < a_count; ++i)
			{
				// Each frame advances time by the fixed a_deltaTime, not by the real time that has
				// passed as in Unity.
				Time.BeginFrame(a_deltaTime);
				Input.s_down.UnionWith(Input.s_pressed);
				Input.s_pressed.Clear();
				MonoBehaviour.RunStarts();
				// Sends FixedUpdate exactly once a frame whatever a_deltaTime is, unlike Unity,
				// which runs it zero or more times a frame on its fixed timestep.
				MonoBehaviour.RunMessage("FixedUpdate");
				MonoBehaviour.RunMessage("Update");
				Coroutine.Run(false);
				MonoBehaviour.RunInvocations();
				Animation.Advance(Time.deltaTime);
				MonoBehaviour.RunMessage("LateUpdate");
				Coroutine.Run(true);
				foreach (KeyValuePair<Object, float> destroy in s_destroys.ToArray())
				{
					if (destroy.Value <= Time.time && s_destroys.Remove(destroy))
					{
						Object.DestroyImmediate(destroy.Key);
					}
				}
				LoadLevels();
				Input.s_down.Clear();
				Time.EndFrame(a_deltaTime);
			}
		}

		/// <summary>
		/// The key of that name (a KeyCode's name, as cInput's key map holds it) is down and held in the next frame.
		/// </summary>
		public static void PressKey(string a_name)
		{
			Input.s_pressed.Add(a_name);
		}

		/// <summary>
		/// Whether a coroutine waits for time to pass (WaitForSeconds).
		/// </summary>
		public static bool Waiting { get { return Coroutine.Waiting(); } }

		public static void RegisterResource(string a_path, Object a_asset)
		{
			Resources.s_assets[a_path] = a_asset;
		}

		/// <summary>
		/// The clip's length, as its keys give it in Unity.
		/// </summary>
		public static void SetClipLength(AnimationClip a_clip, float a_length)
		{
			a_clip.m_length = a_length;
		}

		/// <summary>
		/// An event of the clip: at a_time, a_functionName is called on the animated object with a_parameter.
		/// </summary>
		public static void AddClipEvent(AnimationClip a_clip, float a_time, string a_functionName, string a_parameter)
		{
			a_clip.m_events.Add(new AnimationEvent { m_time = a_time, m_functionName = a_functionName, stringParameter = a_parameter });
		}

		public static void RegisterLevel(string a_name, Action a_build)
		{
			s_levelNames.Add(a_name);
			s_levels[a_name] = a_build;
		}

		public static void MarkPrefab(GameObject a_root)
		{
			a_root.m_asset = true;
			a_root.RefreshHierarchy();
		}

		public static void Reset()
		{
			foreach (GameObject gameObject in GameObject.s_all.ToArray())
			{
				if (gameObject.transform.parent == null)
				{
					Object.DestroyImmediate(gameObject);
				}
			}
			GameObject.s_all.Clear();
			MonoBehaviour.Clear();
			Coroutine.StopAll(null, null);
			Resources.s_assets.Clear();
			s_levelNames.Clear();
			s_levels.Clear();
			s_levelLoads.Clear();
			s_destroys.Clear();
			Input.s_pressed.Clear();
			s_loading = 0;
			Time.Reset();
			PlayerPrefs.Forget();
			QuitRequested = false;
			Application.loadedLevelName = "";
		}

		internal static void ScheduleDestroy(Object a_object, float a_time)
		{
			s_destroys.Add(new KeyValuePair<Object, float>(a_object, a_time));
		}

		internal static void QueueLevel(string a_name, bool a_additive, AsyncOperation a_operation)
		{
			s_levelLoads.Add(new LevelLoad { m_name = a_name, m_additive = a_additive, m_operation = a_operation });
		}

		private static void LoadLevels()
		{
			foreach (LevelLoad load in s_levelLoads.ToArray())
			{
				if (load.m_operation != null && !load.m_operation.allowSceneActivation)
				{
					continue;
				}
				s_levelLoads.Remove(load);
				Action build;
				if (!s_levels.TryGetValue(load.m_name, out build))
				{
					Debug.LogError("Level '" + load.m_name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
					continue;
				}
				if (!load.m_additive)
				{
					foreach (GameObject gameObject in GameObject.s_all.ToArray())
					{
						if (gameObject.transform.parent == null && !gameObject.m_keepOnLoad && !gameObject.IsAsset)
						{
							Object.DestroyImmediate(gameObject);
						}
					}
					Application.loadedLevelName = load.m_name;
				}
				++s_loading;
				try
				{
					build();
				}
				finally
				{
					--s_loading;
				}
				foreach (GameObject gameObject in GameObject.s_all.ToArray())
				{
					if (gameObject.transform.parent == null)
					{
						gameObject.RefreshHierarchy();
					}
				}
				if (load.m_operation != null)
				{
					load.m_operation.isDone = true;
				}
				if (!load.m_additive)
				{
					foreach (MonoBehaviour behaviour in MonoBehaviour.s_running.ToArray())
					{
						behaviour.Call("OnLevelWasLoaded", s_levelNames.IndexOf(load.m_name), 1);
					}
				}
			}
		}
	}
}
