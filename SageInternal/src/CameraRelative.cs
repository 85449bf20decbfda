using UnityEngine;

/// <summary>
/// Holds its children Distance in front of the parent camera, scaled by Distance so they keep the
/// same size on screen.
/// </summary>
public class CameraRelative : MonoBehaviour
{
	[SerializeField] private float m_distance = 1.0f;

	public float Distance { get { return m_distance; } }

	private void Awake()
	{
		transform.localPosition = new Vector3(0.0f, 0.0f, m_distance);
		transform.localScale = Vector3.one * m_distance;
	}
}
