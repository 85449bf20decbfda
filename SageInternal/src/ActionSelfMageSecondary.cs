/*
 * Runs the side-mage part of the three-mage ability on a mage that ActionSelfMagePrimary recruited
 * and sent a StimulusMageSecondary. Begin copies the slot and shared positions from the primary
 * action named in the stimulus, teleports into the slot facing the target and joins the phase 2
 * animation. The primary action later calls GotoNextPhase to play phase 3 and apply effects, and
 * the exit of the phase 2 out-state completes this action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionSelfMageSecondary : Action, IActionAICombat, ICombatEffectContainer
{
	#region Fields
	/// <summary>
	/// Serialized reference that supplies animation names, beam grow time and combat effects;
	/// positions come from the stimulus's action instead.
	/// </summary>
	[SerializeField]
	private ActionSelfMagePrimary m_primaryAction;

	private MagePosition m_position;

	private Vector3 m_centroidPosition;

	private Vector3 m_primaryPosition;

	private Vector3 m_otherSecondaryPosition;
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

	public MagePosition Position
	{
		get { return m_position; }
	}

	public Vector3 CentroidPosition
	{
		get { return m_centroidPosition; }
	}

	public Vector3 PrimaryPosition
	{
		get { return m_primaryPosition; }
	}

	public Vector3 OtherSecondaryPosition
	{
		get { return m_otherSecondaryPosition; }
	}

	public float BeamGrowTime
	{
		get { return m_primaryAction.BeamGrowTime; }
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
	public override bool Begin()
	{
		if (base.Begin() == false)
		{
			return false;
		}

		StimulusMageSecondary stim = Actor.ActiveStimulus as StimulusMageSecondary;
		Vector3 position;
		// Left takes the primary's left slot and records the right slot as the other mage's
		// position, and Right does the reverse; any other value throws.
		switch (stim.Position)
		{
			case MagePosition.Left:
				position = stim.Action.SecondaryPositionL;
				m_otherSecondaryPosition = stim.Action.SecondaryPositionR;
				break;
			case MagePosition.Right:
				position = stim.Action.SecondaryPositionR;
				m_otherSecondaryPosition = stim.Action.SecondaryPositionL;
				break;
			default:
				throw new NotSupportedException();
		}
		m_position = stim.Position;
		m_centroidPosition = stim.Action.CentroidPosition;
		m_primaryPosition = stim.Action.PrimaryPosition;

		Vector3 toward = m_centroidPosition - position;
		toward.y = 0.0f;
		toward.Normalize();
		// Teleports into the slot and faces the target centre in the horizontal plane.
		Controller.Teleport(null, position, Quaternion.LookRotation(toward));

		Controller.ForceBlock = true;

		SageController anim = Animator;
		if (anim != null)
		{
			// Jumps into the primary's phase 2 animation through the _Force-suffixed trigger, and
			// completes when that animation's _Out state exits.
			anim.SendMessage("Trigger", m_primaryAction.AnimationPhase2 + "_Force");
			anim.SetStateExitedDelegate("Default", m_primaryAction.AnimationPhase2 + "_Out", OnAnimationExit);
		}

		return true;
	}

	public override void Complete()
	{
		Controller.ForceBlock = false;

		SageController anim = Animator;
		if (anim != null)
		{
			anim.SetStateExitedDelegate("Default", m_primaryAction.AnimationPhase2 + "_Out", null);
		}

		CancelInvoke();
		base.Complete();
	}

	/// <summary>
	/// Called by the primary action when it enters phase 3, so both mages play phase 3 and apply
	/// effects at the same moment.
	/// </summary>
	public void GotoNextPhase()
	{
		Animator.SendMessage("Trigger", m_primaryAction.AnimationPhase3);

		Apply();
	}

	private void OnAnimationExit()
	{
		Complete();
	}

	private void Apply()
	{
		CombatEffect.Apply(this, new CombatTarget(Targetable), Actor.transform);
	}
	#endregion

	#region Interface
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
		get { return m_primaryAction.CombatEffects; }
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
