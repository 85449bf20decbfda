using UnityEngine;

/// <summary>
/// Effect that shakes the player camera from the moment it is enabled, fading out over its
/// duration.
/// </summary>
public class CameraShake : MonoBehaviour
{
	[SerializeField] private float m_duration = 0.5f;
	[SerializeField] private float m_amplitude = 0.2f;

	private float m_startTime;

	public bool IsActive { get { return Time.time - m_startTime < m_duration; } }

	private void OnEnable()
	{
		m_startTime = Time.time;
	}

	private void LateUpdate()
	{
		if (IsActive && PlayerCamera.Instance != null)
		{
			float amplitude = m_amplitude * (1.0f - (Time.time - m_startTime) / m_duration);
			Vector3 offset = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f)) * amplitude;
			PlayerCamera.Instance.transform.position += offset;
		}
	}
}
