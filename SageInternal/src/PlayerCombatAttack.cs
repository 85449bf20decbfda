/*
 * Holds the settings of one attack move: animation names, trail markers, reach and hit cone, and
 * the frame windows for moving and turning. Use and OnHit report back to the nearest PlayerCombat
 * above the attack's parent. That PlayerCombat advances the combo only when Tier has been set.
 */
using UnityEngine;

public class PlayerCombatAttack : CombatEffectContainer
{
	[SerializeField] private string m_animation;
	[SerializeField] private string m_outAnimation;
	[SerializeField] private string m_trailStart;
	[SerializeField] private string m_trailStop;
	[SerializeField] private bool m_useShieldForTrail;
	/// <summary>
	/// Range and Angle are separate from HitRange and HitAngle, so the reach used to choose an
	/// attack can differ from the cone used for hits.
	/// </summary>
	[SerializeField] private float m_range = 3.0f;
	[SerializeField] private float m_angle = 45.0f;
	[SerializeField] private float m_hitRange = 3.0f;
	[SerializeField] private float m_hitAngle = 60.0f;
	[SerializeField] private float m_distance = 1.0f;
	[SerializeField] private float m_idealSeparation = 1.0f;
	[SerializeField] private AnimationCurve m_lerpCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
	/// <summary>
	/// Frame windows give a start frame and a length; the lengths default to 1.
	/// </summary>
	[SerializeField] private int m_moveStartFrame;
	[SerializeField] private int m_moveFrames = 1;
	[SerializeField] private int m_turnStartFrame;
	[SerializeField] private int m_turnFrames = 1;

	/// <summary>
	/// PlayerCombat.Awake assigns this; it stays null for an attack that no tier lists.
	/// </summary>
	private PlayerCombat.Tier m_tier;

	public PlayerCombat.Tier Tier { get { return m_tier; } set { m_tier = value; } }
	public string Animation { get { return m_animation; } }
	public string OutAnimation { get { return m_outAnimation; } }
	public string TrailStart { get { return m_trailStart; } }
	public string TrailStop { get { return m_trailStop; } }
	public bool UseShieldForTrail { get { return m_useShieldForTrail; } }
	public float Range { get { return m_range; } }
	public float Angle { get { return m_angle; } }
	public float HitRange { get { return m_hitRange; } }
	public float HitAngle { get { return m_hitAngle; } }
	public float Distance { get { return m_distance; } }
	public float IdealSeparation { get { return m_idealSeparation; } }
	public AnimationCurve LerpCurve { get { return m_lerpCurve; } }
	public int MoveStartFrame { get { return m_moveStartFrame; } }
	public int MoveFrames { get { return m_moveFrames; } }
	public int TurnStartFrame { get { return m_turnStartFrame; } }
	public int TurnFrames { get { return m_turnFrames; } }

	public void Use()
	{
		// The search starts at the parent, so a PlayerCombat on this object itself is skipped. The
		// attack must sit somewhere below one.
		transform.parent.GetParent<PlayerCombat>().OnAttackUsed(this);
	}

	public void OnHit()
	{
		transform.parent.GetParent<PlayerCombat>().OnAttackHit(this);
	}
}
