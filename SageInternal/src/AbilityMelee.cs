/*
 * A melee ability that adds only inspector tuning to Ability, exposed read-only for other code:
 * reach and angle, move distance and ideal separation, a curve-driven lerp over a number of frames
 * from a start frame, and the trail effect names to trigger.
 */
using UnityEngine;

public class AbilityMelee : Ability
{
	[SerializeField] private int m_lerpStartFrame = 0;
	[SerializeField] private float m_range = 5.0f;
	[SerializeField] private float m_angle = 60.0f;
	[SerializeField] private float m_distance = 2.0f;
	[SerializeField] private float m_idealSeparation = 1.5f;
	/// <summary>
	/// By default eases from 0 to 1 over a normalised time of 0 to 1.
	/// </summary>
	[SerializeField] private AnimationCurve m_lerpCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
	[SerializeField] private int m_lerpFrames = 20;
	[SerializeField] private string m_trailStart = "trail_start";
	[SerializeField] private string m_trailStop = "trail_stop";

	public float Range { get { return m_range; } }
	public float Angle { get { return m_angle; } }
	public float Distance { get { return m_distance; } }
	public float IdealSeparation { get { return m_idealSeparation; } }
	public AnimationCurve LerpCurve { get { return m_lerpCurve; } }
	public int LerpStartFrame { get { return m_lerpStartFrame; } }
	public int LerpFrames { get { return m_lerpFrames; } }
	public string TrailStart { get { return m_trailStart; } }
	public string TrailStop { get { return m_trailStop; } }
}
