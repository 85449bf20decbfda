using System.Collections.Generic;
using UnityEngine;

public class PlayerCombatAttack : MonoBehaviour, ICombatEffectContainer
{
	[SerializeField] private CombatSource m_combatSource;
	[SerializeField] private Transform m_effects;
	[SerializeField] private CombatCategory m_category;
	[SerializeField] private CombatStage m_stage;
	[SerializeField] private bool m_isBlockable;
	[SerializeField] private bool m_isInterceptable;
	[SerializeField] private string m_animation;
	[SerializeField] private string m_outAnimation;
	[SerializeField] private string m_trailStart;
	[SerializeField] private string m_trailStop;
	[SerializeField] private bool m_useShieldForTrail;
	[SerializeField] private float m_range = 3.0f;
	[SerializeField] private float m_angle = 45.0f;
	[SerializeField] private float m_hitRange = 3.0f;
	[SerializeField] private float m_hitAngle = 60.0f;
	[SerializeField] private float m_distance = 1.0f;
	[SerializeField] private float m_idealSeparation = 1.0f;
	[SerializeField] private AnimationCurve m_lerpCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
	[SerializeField] private int m_moveStartFrame;
	[SerializeField] private int m_moveFrames = 1;
	[SerializeField] private int m_turnStartFrame;
	[SerializeField] private int m_turnFrames = 1;

	private PlayerController m_controller;
	private PlayerCombat m_combat;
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

	private void Start()
	{
		m_controller = ObjectUtils.GetParent<PlayerController>(transform.parent);
		m_combat = ObjectUtils.GetParent<PlayerCombat>(transform.parent);
	}

	public void Use()
	{
		m_combat.OnAttackUsed(this);
	}

	public void OnHit()
	{
		m_combat.OnAttackHit(this);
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
