// Stand-in for the Unity engine (UnityEngine.dll): Keyframe, one key of an AnimationCurve.
namespace UnityEngine
{
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float a_time, float a_value, float a_inTangent, float a_outTangent)
		{
			time = a_time;
			value = a_value;
			inTangent = a_inTangent;
			outTangent = a_outTangent;
		}
	}
}
