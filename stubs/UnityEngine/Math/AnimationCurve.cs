// Stand-in for the Unity engine (UnityEngine.dll): AnimationCurve (Hermite keys, clamped outside them).
namespace UnityEngine
{
	/// <summary>
	/// Keys come only from Linear and EaseInOut, since the keyed constructor is private here but
	/// public in Unity.
	/// </summary>
	[System.Serializable]
	public class AnimationCurve
	{
		[SerializeField] private Keyframe[] m_keys;

		public AnimationCurve()
		{
			m_keys = new Keyframe[0];
		}

		private AnimationCurve(params Keyframe[] a_keys)
		{
			m_keys = a_keys;
		}

		public static AnimationCurve Linear(float a_timeStart, float a_valueStart, float a_timeEnd, float a_valueEnd)
		{
			float tangent = (a_valueEnd - a_valueStart) / (a_timeEnd - a_timeStart);
			return new AnimationCurve(new Keyframe(a_timeStart, a_valueStart, 0f, tangent), new Keyframe(a_timeEnd, a_valueEnd, tangent, 0f));
		}

		public static AnimationCurve EaseInOut(float a_timeStart, float a_valueStart, float a_timeEnd, float a_valueEnd)
		{
			return new AnimationCurve(new Keyframe(a_timeStart, a_valueStart, 0f, 0f), new Keyframe(a_timeEnd, a_valueEnd, 0f, 0f));
		}

		public float Evaluate(float a_time)
		{
			int count = m_keys.Length;
			if (count == 0)
			{
				return 0f;
			}
			if (a_time <= m_keys[0].time)
			{
				return m_keys[0].value;
			}
			if (a_time >= m_keys[count - 1].time)
			{
				return m_keys[count - 1].value;
			}
			int i = 1;
			while (m_keys[i].time < a_time)
			{
				i++;
			}
			Keyframe k0 = m_keys[i - 1];
			Keyframe k1 = m_keys[i];
			float dt = k1.time - k0.time;
			float s = (a_time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
		}
	}
}
