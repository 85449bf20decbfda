using UnityEngine;
using System.Collections;

/// <summary>
/// End-of-combat camera that keeps its own rotation and watches a target from a fixed distance.
/// </summary>
public class GloryCamera : MonoBehaviour
{
	[SerializeField] private float m_duration = 3.0f;
	[SerializeField] private float m_distance = 4.0f;

	/// <summary>
	/// a_duration, when given, replaces the serialized duration. The target may be destroyed while
	/// it is watched; the camera then stays where it is.
	/// </summary>
	public IEnumerator Play(Transform a_target, float? a_duration)
	{
		float duration = a_duration.HasValue ? a_duration.Value : m_duration;
		float startTime = Time.time;
		while (Time.time - startTime < duration)
		{
			if (a_target != null)
			{
				transform.position = a_target.position - transform.forward * m_distance;
			}
			yield return null;
		}
	}
}
