// Stand-in for NGUI (Tasharen's UI library): the real time between frames, which ignores the time scale.
using UnityEngine;

public static class RealTime
{
	private static int s_frame = -1;
	private static float s_time;
	private static float s_deltaTime;

	public static float deltaTime
	{
		get
		{
			if (s_frame != Time.frameCount)
			{
				float time = Time.realtimeSinceStartup;
				s_deltaTime = s_frame < 0 ? 0f : Mathf.Max(0f, time - s_time);
				s_time = time;
				s_frame = Time.frameCount;
			}
			return s_deltaTime;
		}
	}
}
