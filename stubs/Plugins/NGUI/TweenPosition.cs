// Stand-in for NGUI (Tasharen's UI library): moves its transform's local position between two points over its duration, on real time.
using UnityEngine;

/// <summary>
/// Begin reuses or adds the component and starts from the current local position. Update moves the
/// factor by real time divided by the duration and disables the component at the end. A duration of
/// 0 jumps straight to the end.
/// </summary>
public class TweenPosition : MonoBehaviour
{
	[SerializeField] private Vector3 m_from;
	[SerializeField] private Vector3 m_to;
	[SerializeField] private float m_duration = 1f;
	private float m_factor;
	private float m_direction = 1f;

	public float duration { get { return m_duration; } }

	public static TweenPosition Begin(GameObject a_go, float a_duration, Vector3 a_position)
	{
		TweenPosition tween = a_go.GetComponent<TweenPosition>();
		if (tween == null)
		{
			tween = a_go.AddComponent<TweenPosition>();
		}
		tween.m_from = a_go.transform.localPosition;
		tween.m_to = a_position;
		tween.m_duration = a_duration;
		tween.m_factor = 0f;
		tween.Play(true);
		return tween;
	}

	public void Play(bool a_forward)
	{
		m_direction = a_forward ? 1f : -1f;
		enabled = true;
	}

	private void Update()
	{
		float end = m_direction > 0f ? 1f : 0f;
		m_factor = m_duration > 0f ? Mathf.Clamp01(m_factor + m_direction * RealTime.deltaTime / m_duration) : end;
		transform.localPosition = Vector3.Lerp(m_from, m_to, m_factor);
		if (m_factor == end)
		{
			enabled = false;
		}
	}
}
