/*
 * Runs a three-phase mage ability in which the caster sets up to two allied mages around its
 * target and then fires combined effects. Begin stores the target, hooks animation-exit callbacks
 * and calls SetPhase1. SetPhase1 works out a triangle of positions around the target and recruits
 * the weakest nearby mages, and timed Invoke calls then move the action to phase 2 and phase 3.
 * When the phase 1 animation ends, each recruited mage gets a StimulusMageSecondary, and its
 * ActionSelfMageSecondary reads positions from this action's public properties. Phase 3 applies
 * the effects and tells each running secondary action to do the same, and the end of the phase 2
 * animation completes the action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionSelfMagePrimary : Action,
	IActionAICombat,
	IActionTarget,
	ICombatEffectContainer
{
	#region Fields
	[SerializeField]
	private float m_phase1Duration = 2.5f;

	[SerializeField]
	private float m_phase2Duration = 5f;

	[SerializeField]
	private string m_animationPhase1 = "Ability1";

	[SerializeField]
	private string m_animationPhase2 = "Ability2";

	[SerializeField]
	private string m_animationPhase3 = "Ability3";

	[SerializeField]
	private string m_secondaryMageEffectStart = "secondary_mage_start";

	[SerializeField]
	private string m_secondaryMageEffectStop = "secondary_mage_stop";

	[SerializeField]
	private Transform m_effects;

	[SerializeField]
	private string m_timerId;

	[SerializeField]
	private bool m_resetInitialTimer;

	[SerializeField]
	private float m_beamGrowTime = 0.75f;

	[SerializeField]
	private float m_rotationRate = 180.0f;

	/// <summary>
	/// Target stored in Begin, reported to AIManager in Complete, then cleared.
	/// </summary>
	private Targetable m_target;

	private AIController m_secondaryMageL;

	private AIController m_secondaryMageR;

	private Vector3 m_centroidPosition;

	private Vector3 m_primaryPosition;

	private Vector3 m_secondaryPositionL;

	private Vector3 m_secondaryPositionR;

	/// <summary>
	/// Nav-mesh-corrected slot positions. They are null when no nav grid point was found near the
	/// raw slot, and then no mage is recruited for that side.
	/// </summary>
	private Vector3? m_secondaryPositionNavL;

	private Vector3? m_secondaryPositionNavR;

	/// <summary>
	/// Current phase, 1 to 3. GotoNextPhase uses it to choose the next step, and Complete checks it
	/// to stop the recruitment effects.
	/// </summary>
	private int m_phase;

	/// <summary>
	/// Set when phase 2 starts and passed to AIManager in Complete.
	/// </summary>
	private bool m_hasHit;
	#endregion

	#region Properties
	CombatCategory ICombatEffectContainer.Category
	{
		get { return CombatCategory.Ability; }
	}

	CombatStage ICombatEffectContainer.Stage
	{
		get { return CombatStage.A; }
	}

	public float Phase2Duration
	{
		get { return m_phase2Duration; }
	}

	public string AnimationPhase2
	{
		get { return m_animationPhase2; }
	}

	public string AnimationPhase3
	{
		get { return m_animationPhase3; }
	}

	public Vector3 CentroidPosition
	{
		get { return m_centroidPosition; }
	}

	public Vector3 PrimaryPosition
	{
		get { return m_primaryPosition; }
	}

	/// <summary>
	/// Prefers the nav-corrected slot and falls back to the raw geometric slot;
	/// ActionSelfMageSecondary teleports to whichever this returns.
	/// </summary>
	public Vector3 SecondaryPositionL
	{
		get { return (m_secondaryPositionNavL != null) ? m_secondaryPositionNavL.Value : m_secondaryPositionL; }
	}

	public Vector3 SecondaryPositionR
	{
		get	{ return (m_secondaryPositionNavR != null) ? m_secondaryPositionNavR.Value : m_secondaryPositionR; }
	}

	public float BeamGrowTime
	{
		get { return m_beamGrowTime; }
	}

	private AIController Controller
	{
		get { return Actor.GetComponent<AIController>(); }
	}

	private SageController Animator
	{
		get { return Controller.Animator; }
	}

	private Targetable Targetable
	{
		get { return Actor.GetComponent<Targetable>(); }
	}
	#endregion

	#region Methods
	protected override void Start()
	{
		base.Start();

		// A non-empty timer id registers a combat timer that starts at the current time if
		// m_resetInitialTimer is set and at float.MinValue otherwise. Begin resets it each time
		// the ability starts.
		if (string.IsNullOrEmpty(m_timerId) == false)
		{
			CombatManager.Instance.AddTimer(m_timerId, m_resetInitialTimer ? Time.time : float.MinValue);
		}
	}

	private void OnDrawGizmosSelected()
	{
		if (IsRunning == true)
		{
			Gizmos.matrix = Matrix4x4.identity;

			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere(m_centroidPosition, 0.2f);
			Gizmos.DrawSphere(m_primaryPosition, 0.2f);
			Gizmos.DrawLine(m_centroidPosition, m_primaryPosition);
			if (m_secondaryPositionNavL != null)
			{
				Gizmos.DrawSphere(m_secondaryPositionNavL.Value, 0.2f);
				Gizmos.DrawLine(m_centroidPosition, m_secondaryPositionNavL.Value);
				Gizmos.DrawLine(m_primaryPosition, m_secondaryPositionNavL.Value);
			}
			if (m_secondaryPositionNavR != null)
			{
				Gizmos.DrawSphere(m_secondaryPositionNavR.Value, 0.2f);
				Gizmos.DrawLine(m_centroidPosition, m_secondaryPositionNavR.Value);
				Gizmos.DrawLine(m_primaryPosition, m_secondaryPositionNavR.Value);
			}
			if (m_secondaryPositionNavL != null && m_secondaryPositionNavR != null)
			{
				Gizmos.DrawLine(m_secondaryPositionNavL.Value, m_secondaryPositionNavR.Value);
			}
		}
	}

	public override bool Begin()
	{
		if (base.Begin() == false)
		{
			return false;
		}

		m_target = Controller.Target;

		SageController anim = Animator;
		if (anim != null)
		{
			// When the phase 1 out-state exits, the secondary mages are sent off; when the phase 2
			// out-state exits, the action ends. Complete clears both delegates.
			anim.SetStateExitedDelegate("Default", m_animationPhase1 + "_Out", OnPhaseAnimationExit);
			anim.SetStateExitedDelegate("Default", m_animationPhase2 + "_Out", OnAnimationExit);
		}

		if (string.IsNullOrEmpty(m_timerId) == false)
		{
			CombatManager.Instance.ResetTimer(m_timerId);
		}

		SetPhase1();

		return true;
	}

	public override bool Process()
	{
		if (base.Process() == false)
		{
			return false;
		}

		Transform trans = Actor.transform;

		// Turns in the horizontal plane toward the centre stored in phase 1, by at most
		// m_rotationRate degrees per second; at 180 with a 0.02 s frame that is 3.6 degrees per
		// frame. If the caster stands on the centre, Normalize leaves a zero vector and the turn
		// is skipped.
		Vector3 toward = m_centroidPosition - trans.position;
		toward.y = 0.0f;
		toward.Normalize();
		if (toward.sqrMagnitude > 0.0f)
		{
			Quaternion target = Quaternion.LookRotation(toward);
			Quaternion initial = trans.rotation;
			float angle = m_rotationRate * Time.deltaTime;
			if (angle != 0.0f)
			{
				trans.rotation = Quaternion.RotateTowards(initial, target, angle);
			}
		}

		return true;
	}

	public override void Complete()
	{
		Controller.ForceBlock = false;

		SageController anim = Animator;
		if (anim != null)
		{
			anim.SetStateExitedDelegate("Default", m_animationPhase1 + "_Out", null);
			anim.SetStateExitedDelegate("Default", m_animationPhase2 + "_Out", null);
		}

		// Ending while still in phase 1 means recruited mages may still show the start effect, so
		// it is stopped here.
		if (m_phase == 1)
		{
			if (m_secondaryMageL != null)
			{
				EffectSet.Trigger(m_secondaryMageEffectStop, m_secondaryMageL.Model);
			}
			if (m_secondaryMageR != null)
			{
				EffectSet.Trigger(m_secondaryMageEffectStop, m_secondaryMageR.Model);
			}
		}

		AIManager.Instance.OnCombatantRangedAttack(m_target, Controller, m_hasHit);

		m_target = null;
		m_secondaryMageL = null;
		m_secondaryMageR = null;
		m_hasHit = false;
		// Cancels any pending GotoNextPhase so an interrupted ability does not move on after
		// completing.
		CancelInvoke();
		base.Complete();
	}

	private void SetPhase1()
	{
		m_phase = 1;

		Animator.SendMessage("Trigger", m_animationPhase1);

		AIController controller = Controller;
		// The target's position is the centre of the triangle, and the caster stands on one
		// corner.
		m_centroidPosition = controller.Target.transform.position;
		m_primaryPosition = controller.transform.position;

		Vector3 toward = m_centroidPosition - m_primaryPosition;
		toward.y = 0.0f;
		float distance = toward.magnitude;
		toward /= distance;
		// Rotating the caster-to-target direction by 60 degrees each way and extending it the same
		// distance past the target puts all three corners on one circle around the target, 120
		// degrees apart. With the caster 10 units south of the target, the side slots lie 10 units
		// from it to the north-east and north-west.
		m_secondaryPositionL = m_centroidPosition + (Quaternion.Euler(0.0f, -60.0f, 0.0f) * toward * distance);
		m_secondaryPositionR = m_centroidPosition + (Quaternion.Euler(0.0f, +60.0f, 0.0f) * toward * distance);

		m_secondaryPositionNavL = GetBestNavPoint(m_secondaryPositionL, distance);
		m_secondaryPositionNavR = GetBestNavPoint(m_secondaryPositionR, distance);

		if (m_secondaryPositionNavL != null || m_secondaryPositionNavR != null)
		{
			// Mages come back sorted by ascending Power, so the weakest takes the left slot and
			// the next takes the right. A side whose slot has no nav point is skipped and uses up
			// no mage.
			List<AIController> others = GatherOtherMages();
			if (m_secondaryPositionNavL != null && others.Count > 0)
			{
				m_secondaryMageL = others[0];
				others.RemoveAt(0);

				EffectSet.Trigger(m_secondaryMageEffectStart, m_secondaryMageL.Model);
			}
			if (m_secondaryPositionNavR != null && others.Count > 0)
			{
				m_secondaryMageR = others[0];
				others.RemoveAt(0);

				EffectSet.Trigger(m_secondaryMageEffectStart, m_secondaryMageR.Model);
			}
		}

		// Phase 2 starts after m_phase1Duration seconds, whatever state the animation is in.
		Invoke("GotoNextPhase", m_phase1Duration);
	}

	private void SetPhase2()
	{
		m_phase = 2;

		Animator.SendMessage("Trigger", m_animationPhase2);

		m_hasHit = true;

		Invoke("GotoNextPhase", m_phase2Duration);
	}

	private void SetPhase3()
	{
		m_phase = 3;

		Animator.SendMessage("Trigger", m_animationPhase3);

		Apply();

		// Each recruited mage's secondary action fires its own effects now, if that action is
		// still running.
		if (m_secondaryMageL != null)
		{
			Actor actor = m_secondaryMageL.GetComponent<Actor>();
			ActionSelfMageSecondary secondary = actor.GetRunningAction<ActionSelfMageSecondary>();
			if (secondary != null)
			{
				secondary.GotoNextPhase();
			}
		}
		if (m_secondaryMageR != null)
		{
			Actor actor = m_secondaryMageR.GetComponent<Actor>();
			ActionSelfMageSecondary secondary = actor.GetRunningAction<ActionSelfMageSecondary>();
			if (secondary != null)
			{
				secondary.GotoNextPhase();
			}
		}
	}

	private void GotoNextPhase()
	{
		switch (m_phase)
		{
			case 1: SetPhase2(); break;
			case 2: SetPhase3(); break;
			// Only phases 1 and 2 have a next phase; any other value throws.
			default: throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Picks the nav grid point nearest a_position within one grid spacing and returns null if
	/// there is none. It then samples the nav mesh under a_position at that point's height. The
	/// sampled position replaces the grid point when it is nearer and a complete nav path leads
	/// from it to the caster.
	/// </summary>
	private Vector3? GetBestNavPoint(Vector3 a_position, float a_size)
	{
		Vector3? ret = null;

		float shortest = float.MaxValue;

		Level level = LevelManager.Instance.CurrentLevel;
		// The square root of the squared spacing is the spacing's absolute value, used as the
		// search radius.
		float sample = Mathf.Sqrt(level.NavGridSpacing * level.NavGridSpacing);
		List<Vector3> points = level.GetNavPointsInRange(a_position, new Vector2(0.0f, sample));
		for (int i = 0; i < points.Count; ++i)
		{
			Vector3 point = points[i];
			float distance = Vector3.Distance(a_position, point);
			if (ret == null || distance < shortest)
			{
				ret = point;
				shortest = distance;
			}
		}
		if (ret != null)
		{
			Vector3 source = new Vector3(a_position.x, ret.Value.y, a_position.z);
			NavMeshHit navHit;
			// The sample radius is capped at the grid point's distance, so only a position at
			// least as near can be found.
			if (NavMesh.SamplePosition(source, out navHit, shortest, -1) == true)
			{
				float offsetDist = Vector3.Distance(a_position, navHit.position);
				if (offsetDist < shortest)
				{
					NavMeshPath path = new NavMeshPath(); 
					if (NavMesh.CalculatePath(navHit.position, Actor.transform.position, -1, path) == true)
					{
						if (path.status == NavMeshPathStatus.PathComplete)
						{
							ret = navHit.position;
						}
					}
				}
			}
		}

		return ret;
	}

	/// <summary>
	/// Collects living Mage controllers on the caster's team within 100 units, in ascending Power
	/// order. Each one is inserted before the first entry of equal or greater Power, so among equal
	/// Power the one listed later comes first.
	/// </summary>
	private List<AIController> GatherOtherMages()
	{
		List<AIController> ret = new List<AIController>();

		Targetable self = Targetable;

		List<Targetable> testSet = self.EnumerateWithinRadius(100.0f, self.Team);
		foreach (Targetable target in testSet)
		{
			Destroyable destroyable = target.GetComponent<Destroyable>();
			if (destroyable != null && destroyable.IsDead == false)
			{
				AIController controller = target.GetComponent<AIController>();
				if (controller != null && controller.CreatureType == CreatureType.Mage)
				{
					int index = 0;
					for (; index < ret.Count; ++index)
					{
						if (controller.Power <= ret[index].Power)
						{
							break;
						}
					}
					ret.Insert(index, controller);
				}
			}
		}

		return ret;
	}

	/// <summary>
	/// Runs when the phase 1 out-state exits. The caster is forced to block, and each recruited
	/// mage gets a stimulus naming its side so its secondary action can start. That mage's start
	/// effect is then stopped.
	/// </summary>
	private void OnPhaseAnimationExit()
	{
		Controller.ForceBlock = true;

		if (m_secondaryMageL != null)
		{
			Actor actor = m_secondaryMageL.GetComponent<Actor>();
			actor.PostStimulus(new StimulusMageSecondary(this, MagePosition.Left));
			EffectSet.Trigger(m_secondaryMageEffectStop, m_secondaryMageL.Model);
		}
		if (m_secondaryMageR != null)
		{
			Actor actor = m_secondaryMageR.GetComponent<Actor>();
			actor.PostStimulus(new StimulusMageSecondary(this, MagePosition.Right));
			EffectSet.Trigger(m_secondaryMageEffectStop, m_secondaryMageR.Model);
		}
	}

	private void OnAnimationExit()
	{
		Complete();
	}

	private void Apply()
	{
		// Effects are applied with the caster's own Targetable as the combat target, from the
		// actor's transform.
		CombatEffect.Apply(this, new CombatTarget(Targetable), Actor.transform);
	}
	#endregion

	#region Interface
	#region IActionTarget
	public Targetable Target
	{
		get { return m_target; }
	}
	#endregion

	#region IActionAICombat
	public bool IsPolite
	{
		get { return false; }
	}

	public Targetable Source
	{
		get { return Targetable; }
	}
	#endregion

	#region IActionCombat
	public Model Model
	{
		get { return Controller.Model; }
	}

	public EffectSet EffectSet
	{
		get { return Controller.EffectSet; }
	}

	public IEnumerable<CombatEffect> CombatEffects
	{
		// Uses the children of m_effects when it is set, and otherwise the children of this
		// component's own transform; the secondary action reuses this list.
		get { return (m_effects != null) ? m_effects.GetChildren<CombatEffect>() : transform.GetChildren<CombatEffect>(); }
	}

	public CombatSourceInfo CombatSourceInfo
	{
		get { return null; }
	}

	public bool IsBlockable
	{
		get { return false; }
	}

	public bool IsInterceptable
	{
		get { return false; }
	}
	#endregion
	#endregion
}
