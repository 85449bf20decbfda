using System.Collections.Generic;
using UnityEngine;

public class PlayerCombatCounter : MonoBehaviour, ICombatEffectContainer
{
	[SerializeField] private CombatSource m_combatSource;
	[SerializeField] private Transform m_effects;
	[SerializeField] private CombatCategory m_category;
	[SerializeField] private CombatStage m_stage;
	[SerializeField] private bool m_isBlockable;
	[SerializeField] private bool m_isInterceptable;
	[SerializeField] private PlayerCombatAttack m_attack;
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
	[SerializeField] private float m_secondaryMoveAngle;
	[SerializeField] private float m_secondaryMoveDistance;
	[SerializeField] private AnimationCurve m_secondaryLerpCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
	[SerializeField] private int m_secondaryMoveStartFrame;
	[SerializeField] private int m_secondaryMoveFrames = 1;

	private PlayerController m_controller;
	private float m_lastUseTime = float.MinValue;

	public PlayerCombatAttack Attack { get { return m_attack; } }
	public CombatSource CombatSource { get { return m_combatSource; } }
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

	private void Start()
	{
		m_controller = ObjectUtils.GetParent<PlayerController>(transform.parent);
	}

	public void Use()
	{
		m_lastUseTime = Time.time;
	}

	public Targetable Source { get { return m_controller.GetComponent<Targetable>(); } }
	public Model Model { get { return m_controller.Model; } }
	public EffectSet EffectSet { get { return m_controller.EffectSet; } }
	public IEnumerable<CombatEffect> CombatEffects { get { return (m_effects != null ? m_effects : transform).GetChildren<CombatEffect>(); } }
	public CombatSourceInfo CombatSourceInfo { get { return CombatUtils.GetCombatSourceInfo(Source, m_combatSource); } }
	public CombatCategory Category { get { return m_category; } }
	public CombatStage Stage { get { return m_stage; } }
	public bool IsBlockable { get { return m_isBlockable; } }
	public bool IsInterceptable { get { return m_isInterceptable; } }
}
