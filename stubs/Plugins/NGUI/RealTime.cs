// Stand-in for NGUI (Tasharen's UI library): the real time between frames, which ignores the time scale.
using UnityEngine;

public static class RealTime
{
	public static float deltaTime { get { return Time.realDeltaTime; } }
}
