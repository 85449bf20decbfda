/*
 * Moves the card-table camera between fixed camera poses kept in a stack. Add and Remove change
 * the stack and restart a blend from wherever the camera is at that moment. Each LateUpdate then
 * eases toward the top camera, or back to the pose recorded in Awake when the stack is empty. The
 * target is read every frame, so a target that moves during a blend is still followed.
 * WaitForBlend lets coroutines wait until the current blend ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The card-table camera. It eases to the fixed camera on top of its stack, or back to its own
/// starting pose when the stack is empty; each Add or Remove starts a blend of EaseDuration.
/// </summary>
public class CardCamera : MonoBehaviour
{
	[SerializeField] private FixedCamera m_attractCamera;
	[SerializeField] private FixedCamera m_courtCamera;
	[SerializeField] private FixedCamera m_deckBuilderCamera;
	[SerializeField] private FixedCamera m_deckBuilderSecondaryCamera;
	[SerializeField] private float m_easeDuration = 1.0f;

	private static CardCamera m_instance;

	/// <summary>
	/// The last entry is the active target. A camera appears at most once, because Add removes it
	/// before re-adding it.
	/// </summary>
	private List<FixedCamera> m_stack = new List<FixedCamera>();
	private Vector3 m_homePosition;
	private Quaternion m_homeRotation;
	private Vector3 m_fromPosition;
	private Quaternion m_fromRotation;
	private float m_blendStart;
	private float m_blendDuration;

	public static CardCamera Instance { get { return m_instance; } }

	public FixedCamera AttractCamera { get { return m_attractCamera; } }
	public FixedCamera CourtCamera { get { return m_courtCamera; } }
	public FixedCamera DeckBuilderCamera { get { return m_deckBuilderCamera; } }
	public FixedCamera DeckBuilderSecondaryCamera { get { return m_deckBuilderSecondaryCamera; } }

	public float EaseDuration { get { return m_easeDuration; } set { m_easeDuration = value; } }

	/// <summary>
	/// This is false until the first Add or Remove, since the blend start and duration both begin
	/// at zero.
	/// </summary>
	public bool IsActiveCameraBlending { get { return Game.RealTime - m_blendStart < m_blendDuration; } }

	private void Awake()
	{
		m_instance = this;
		m_homePosition = transform.position;
		m_homeRotation = transform.rotation;
	}

	private void OnDestroy()
	{
		if (m_instance == this)
		{
			m_instance = null;
		}
	}

	/// <summary>
	/// A camera already on the stack moves to the top.
	/// </summary>
	public void Add(FixedCamera a_camera)
	{
		// Removing first means a repeated Add only reorders the stack and never stores a
		// duplicate.
		m_stack.Remove(a_camera);
		m_stack.Add(a_camera);
		StartBlend();
	}

	public void Remove(FixedCamera a_camera)
	{
		m_stack.Remove(a_camera);
		StartBlend();
	}

	public IEnumerator WaitForBlend()
	{
		while (IsActiveCameraBlending)
		{
			yield return null;
		}
	}

	private void StartBlend()
	{
		// The blend starts from the camera's current pose, not from the old target, so a blend
		// that is interrupted part-way continues smoothly with no jump.
		m_fromPosition = transform.position;
		m_fromRotation = transform.rotation;
		m_blendStart = Game.RealTime;
		// The duration is copied here, so changing EaseDuration later does not affect a blend
		// already running.
		m_blendDuration = m_easeDuration;
	}

	private void LateUpdate()
	{
		Vector3 position = m_homePosition;
		Quaternion rotation = m_homeRotation;
		if (m_stack.Count > 0)
		{
			Transform target = m_stack[m_stack.Count - 1].transform;
			position = target.position;
			rotation = target.rotation;
		}

		// With a zero duration, t stays at 1 and the camera snaps to the target. This is also the
		// state before any blend, which means the unset from-pose is never used.
		float t = 1.0f;
		if (m_blendDuration > 0.0f)
		{
			t = Mathf.Clamp01((Game.RealTime - m_blendStart) / m_blendDuration);
			// This is a smoothstep curve. Linear progress of 0.25 gives 0.0625 × 2.5 = 0.15625,
			// and 0.5 gives 0.5, so the motion starts and ends slowly.
			t = t * t * (3.0f - 2.0f * t);
		}

		transform.position = Vector3.Lerp(m_fromPosition, position, t);
		transform.rotation = Quaternion.Slerp(m_fromRotation, rotation, t);
	}
}
