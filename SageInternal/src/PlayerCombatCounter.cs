/*
 * Holds the settings of one counter move, picked by PlayerCombat.GetNextCounter. Its Direction is
 * compared with an incoming angle, and the nearest counter wins. Use stamps the current time, so
 * among equally close counters the one used longest ago is chosen next. Besides its own animation,
 * movement and turn windows, a counter carries an Attack and a second movement set by angle,
 * distance, curve and frames.
 */
using UnityEngine;

public class PlayerCombatCounter : CombatEffectContainer
{
	[SerializeField] private PlayerCombatAttack m_attack;
	/// <summary>
	/// Compared in degrees through Mathf.DeltaAngle, so any value maps onto the circle; 370 matches
	/// the same way as 10.
	/// </summary>
	[SerializeField] private float m_direction;
	[SerializeField] private string m_animation;
	[SerializeField] private string m_trailStart;
	[SerializeField] private string m_trailStop;
	[SerializeField] private bool m_useShieldForTrail;
	[SerializeField] private bool m_pauseTarget;
	[SerializeField] private float m_hitRange = 3.0f;
	[SerializeField] private float m_hitAngle = 60.0f;
	[SerializeField] private float m_idealSeparation = 1.0f;
	[SerializeField] private AnimationCurve m_lerpCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
	[SerializeField] private int m_moveStartFrame;
	[SerializeField] private int m_moveFrames = 1;
	[SerializeField] private int m_turnStartFrame;
	[SerializeField] private int m_turnFrames = 1;
	/// <summary>
	/// The secondary movement has no turning window of its own, unlike the primary one.
	/// </summary>
	[SerializeField] private float m_secondaryMoveAngle;
	[SerializeField] private float m_secondaryMoveDistance;
	[SerializeField] private AnimationCurve m_secondaryLerpCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
	[SerializeField] private int m_secondaryMoveStartFrame;
	[SerializeField] private int m_secondaryMoveFrames = 1;

	/// <summary>
	/// A counter that was never used ranks as older than any used one. Among several unused
	/// counters tied on angle, the first in the array wins.
	/// </summary>
	private float m_lastUseTime = float.MinValue;

	public PlayerCombatAttack Attack { get { return m_attack; } }
	public float Direction { get { return m_direction; } }
	public float LastUseTime { get { return m_lastUseTime; } }
	public string Animation { get { return m_animation; } }
	public string TrailStart { get { return m_trailStart; } }
	public string TrailStop { get { return m_trailStop; } }
	public bool UseShieldForTrail { get { return m_useShieldForTrail; } }
	public bool PauseTarget { get { return m_pauseTarget; } }
	public float HitRange { get { return m_hitRange; } }
	public float HitAngle { get { return m_hitAngle; } }
	public float IdealSeparation { get { return m_idealSeparation; } }
	public AnimationCurve LerpCurve { get { return m_lerpCurve; } }
	public int MoveStartFrame { get { return m_moveStartFrame; } }
	public int MoveFrames { get { return m_moveFrames; } }
	public int TurnStartFrame { get { return m_turnStartFrame; } }
	public int TurnFrames { get { return m_turnFrames; } }
	public float SecondaryMoveAngle { get { return m_secondaryMoveAngle; } }
	public float SecondaryMoveDistance { get { return m_secondaryMoveDistance; } }
	public AnimationCurve SecondaryLerpCurve { get { return m_secondaryLerpCurve; } }
	public int SecondaryMoveStartFrame { get { return m_secondaryMoveStartFrame; } }
	public int SecondaryMoveFrames { get { return m_secondaryMoveFrames; } }

	public void Use()
	{
		// Must be called when the counter is performed, or the tie-break keeps choosing the same
		// move.
		m_lastUseTime = Time.time;
	}
}
