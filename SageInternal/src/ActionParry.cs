/*
 * Resolves a successful parry for the actor: it reads the hit stimulus that started the action,
 * treats that hit's source as its own target, applies its child combat effects back to that
 * source, then fires visual effects on the defender and on the attacker. Begin does all the work;
 * with IgnoreAnimation set it completes at once and reports false. The action also acts as a
 * combat effect container with category Parry and stage Start, taking its effects from m_effects
 * or its own children.
 */
using System.Collections.Generic;
using UnityEngine;

//=================================================================================================
public class ActionParry : ActionHit, IActionTarget, ICombatEffectContainer
{
	//-----------------------------------------------------------------------------------
	// Types:
	//-----------------------------------------------------------------------------------

	//-----------------------------------------------------------------------------------
	// Data:
	//-----------------------------------------------------------------------------------
	[SerializeField]
	private CombatSource	m_combatSource;
	/// <summary>
	/// Parent whose CombatEffect children are applied on a parry; when unset, the action's own
	/// transform is searched instead.
	/// </summary>
	[SerializeField]
	private Transform		m_effects;

	/// <summary>
	/// Attacker taken from the active hit stimulus in Begin and exposed through Target.
	/// </summary>
	private Targetable		m_target;

	//-----------------------------------------------------------------------------------
	// Public:
	//-----------------------------------------------------------------------------------

	//-----------------------------------------------------------------------------------
	CombatCategory ICombatEffectContainer.Category
	{
		get
		{
			return CombatCategory.Parry;
		}
	}

	//-----------------------------------------------------------------------------------
	CombatStage ICombatEffectContainer.Stage
	{
		get
		{
			return CombatStage.Start;
		}
	}

	//-----------------------------------------------------------------------------------
	public override bool Begin()
	{
		if(!base.Begin())
		{
			return false;
		}

		// Begin expects the active stimulus to be a StimulusHit; m_target is the source of that
		// hit's effect, so the parry's own effects land back on the attacker.
		StimulusHit stimulus = Actor.ActiveStimulus as StimulusHit;
		m_target = stimulus.Effect.Source;


		CombatEffect.Apply(this, new CombatTarget(m_target), Actor.transform);

		// Apply defensive effects. Fall back on player state if they exist
		EffectSet defence		= EffectSet;
		Model defenceModel		= Model;
		// For a player with a shield equipped, the shield's effect set and model play the parry
		// effect instead of the actor's own.
		PlayerController player	= Controller as PlayerController;
		if(player != null)
		{
			Shield shield = player.Inventory.Shield;
			if(shield != null)
			{
				defence			= shield.EffectSet;
				defenceModel	= shield.Model;
			}
		}

		// Use type-specific effect suffix if possible, then fall back on generic effect
		// if no type-specific variation
		CombatSourceInfo typeInfo = stimulus.Effect.Container.CombatSourceInfo;
		// The suffixed effect fires when a suffix exists; otherwise the generic "parry" fires.
		if(typeInfo != null && !string.IsNullOrEmpty(typeInfo.ParryEffectSuffix))
		{
			string parryEffect = "parry" + typeInfo.ParryEffectSuffix;
			defence.Trigger(parryEffect, defenceModel);
		}
		else
		{
			defence.Trigger("parry", defenceModel);
		}

		// When the shield took over the parry effect, the actor's own effect set still fires the
		// generic parry, so both play.
		if(defence != EffectSet)
		{
			EffectSet.Trigger("parry", Model);
		}

		// Apply stimulus feedback
		Controller source = stimulus.Effect.Container.Source.GetComponent<Controller>();
		// Attacker feedback fires only when the hit's source object carries a Controller.
		if(source != null)
		{
			EffectSet offence	= source.EffectSet;
			Model offenceModel	= source.Model;
			offence.Trigger("parried", offenceModel);
		}

		// With IgnoreAnimation the action completes immediately and reports false, after all its
		// effects have already fired.
		if(IgnoreAnimation)
		{
			Complete();
			return false;
		}

		return true; // Success
	}
	
	public Targetable Target
	{
		get
		{
			return m_target;
		}
	}

	public Targetable Source
	{
		get
		{
			return Targetable;
		}
	}
	
	public Model Model
	{
		get
		{
			return Controller.Model;
		}
	}
	
	public EffectSet EffectSet
	{
		get
		{
			return Controller.EffectSet;
		}
	}

	public IEnumerable<CombatEffect> CombatEffects
	{
		get
		{
			return ObjectUtils.GetChildren<CombatEffect>(m_effects != null ? m_effects.transform : transform);
		}
	}

	public CombatSourceInfo CombatSourceInfo
	{
		get
		{
			return CombatUtils.GetCombatSourceInfo(Source, m_combatSource);
		}
	}

	/// <summary>
	/// Parry effects can be neither blocked nor intercepted.
	/// </summary>
	public bool IsBlockable
	{
		get
		{
			return false;
		}
	}

	public bool IsInterceptable
	{
		get
		{
			return false;
		}
	}
	
	//-----------------------------------------------------------------------------------
	// Private:
	//-----------------------------------------------------------------------------------
	private Controller Controller
	{
		get
		{
			return Actor.GetComponent<Controller>();
		}
	}

	private Targetable Targetable
	{
		get
		{
			return Actor.GetComponent<Targetable>();
		}
	}
	
	private SageController Animator
	{
		get
		{
			return Controller.Animator;
		}
	}
}
