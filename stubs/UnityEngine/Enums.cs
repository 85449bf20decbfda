// Stand-in for the Unity engine (UnityEngine.dll): the plain enums the game uses, with Unity's values.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		F1 = 282
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopAll = 4
	}

	public enum ForceMode
	{
		Impulse = 1
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		Depth = 3
	}

	public enum RenderingPath
	{
		UsePlayerSettings = -1,
		Forward = 1
	}

	public enum TextAnchor
	{
		MiddleCenter = 4
	}

	public enum TextureFormat
	{
		RGB24 = 3
	}

	public enum ThreadPriority
	{
		Low = 0
	}

	public enum RigidbodyInterpolation
	{
		None = 0,
		Interpolate = 1
	}

	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance = 0,
		LowQualityObstacleAvoidance = 1,
		HighQualityObstacleAvoidance = 4
	}

	public enum NavMeshPathStatus
	{
		PathComplete = 0,
		PathInvalid = 2
	}

	public enum AnimationBlendMode
	{
		Blend = 0
	}

	/// <summary>
	/// Unlike Unity, this stub names no members here or in RigidbodyConstraints, so values come
	/// only from casts or defaults.
	/// </summary>
	public enum CollisionDetectionMode
	{
	}

	public enum RigidbodyConstraints
	{
	}
}
