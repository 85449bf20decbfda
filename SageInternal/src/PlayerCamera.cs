using UnityEngine;

/// <summary>
/// The combat camera. It follows the player at a fixed offset, carries the audio listener and
/// plays camera effects on its model.
/// </summary>
public class PlayerCamera : MonoBehaviour
{
	[SerializeField] private EffectSet m_effectSet;
	[SerializeField] private AudioListener m_listener;
	[SerializeField] private Model m_model;
	[SerializeField] private Vector3 m_offset = new Vector3(0.0f, 10.0f, -10.0f);

	private static PlayerCamera m_instance;

	public static PlayerCamera Instance { get { return m_instance; } }

	public EffectSet EffectSet { get { return m_effectSet; } }
	public AudioListener Listener { get { return m_listener; } }
	public Model Model { get { return m_model; } }

	private void Awake()
	{
		m_instance = this;
		if (m_effectSet != null)
		{
			m_effectSet.Init();
		}
	}

	private void OnDestroy()
	{
		if (m_instance == this)
		{
			m_instance = null;
		}
	}

	/// <summary>
	/// Follows in Update, so effects such as camera shake can offset the pose in LateUpdate.
	/// </summary>
	private void Update()
	{
		if (PlayerController.Instance != null)
		{
			transform.position = PlayerController.Instance.transform.position + m_offset;
		}
	}

	/// <summary>
	/// The bounds are outside when all eight corners lie outside one frustum side or in front of
	/// the near plane; far clipping is not tested.
	/// </summary>
	public bool IsWithinFrustum(Bounds a_bounds)
	{
		Camera playerCamera = camera;
		Vector3 min = a_bounds.min;
		Vector3 max = a_bounds.max;
		int left = 0, right = 0, below = 0, above = 0, near = 0;
		for (int i = 0; i < 8; ++i)
		{
			Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
			Vector3 p = playerCamera.WorldToViewportPoint(corner);
			if (p.z * p.x < 0.0f) ++left;
			if (p.z * (1.0f - p.x) < 0.0f) ++right;
			if (p.z * p.y < 0.0f) ++below;
			if (p.z * (1.0f - p.y) < 0.0f) ++above;
			if (p.z < playerCamera.nearClipPlane) ++near;
		}
		return left < 8 && right < 8 && below < 8 && above < 8 && near < 8;
	}
}
