/*
 * Runs a delayed positional attack made of an opening animation, a warning marker at a slightly
 * randomised point near the target, a timed loop, and then combat effects applied at that point.
 * Begin plays the animation and hooks two exit callbacks. The opening animation's exit fixes the
 * point and starts the loop clock. Process drives the AbilityLoop blend from 0 to 1 and applies
 * the hit when it reaches 1, and the exit of the out animation completes the action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionSelfOrcShaman : Action,
	IActionAICombat,
	IActionTarget,
	ICombatEffectContainer
{
	#region Fields
	[SerializeField]
	private float m_loopDuration = 2.0f;

	[SerializeField]
	private string m_animation = "Ability";

	[SerializeField]
	private string m_animationOut = "AbilityEnd";

	[SerializeField]
	private Transform m_effects;

	[SerializeField]
	private Transform m_warningEffectPrefab;

	[SerializeField]
	private string m_timerId = null;

	[SerializeField]
	private bool m_resetInitialTimer = false;

	[SerializeField]
	private AnimationCurve m_inaccuracyCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

	[SerializeField]
	private float m_inaccuracyMagnitude = 2.0f;

	private Targetable m_target;

	private Vector3 m_targetPosition;

	/// <summary>
	/// Time the loop began. It is null before the opening animation ends and again after the hit,
	/// so Process applies the hit only once.
	/// </summary>
	private float? m_loopTime;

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

		if (string.IsNullOrEmpty(m_timerId) == false)
		{
			CombatManager.Instance.AddTimer(m_timerId, m_resetInitialTimer ? Time.time : float.MinValue);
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
			anim.SendMessage("Trigger", m_animation);
			anim.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);

			anim.SetStateExitedDelegate("Default", m_animationOut, OnAnimationOutExit);

			// Resets the loop blend so each use starts at 0.
			anim.SetFloat("AbilityLoop", 0.0f);
		}

		if (string.IsNullOrEmpty(m_timerId) == false)
		{
			CombatManager.Instance.ResetTimer(m_timerId);
		}

		return true;
	}

	public override bool Process()
	{
		if (base.Process() == false)
		{
			return false;
		}

		if (m_loopTime != null)
		{
			// Blend runs from 0 to 1 over m_loopDuration: with the default 2 seconds, 1 second
			// after the loop starts the value is 0.5. Clamp01 returns exactly 1 once the time is
			// up, so the equality check below is reached.
			float blendTime = Mathf.Clamp01((Time.time - m_loopTime.Value) / m_loopDuration);

			Animator.SetFloat("AbilityLoop", blendTime);

			if (blendTime == 1.0f)
			{
				m_loopTime = null;

				OnHit();
			}
		}

		return true;
	}

	public override void Complete()
	{
		SageController anim = Animator;
		if (anim != null)
		{
			anim.SetStateExitedDelegate("Default", m_animation, null);

			anim.SetStateExitedDelegate("Default", m_animationOut, null);
		}

		// Reports whether the hit landed to AIManager before clearing state, and CancelInvoke
		// drops any pending Invoke calls.
		AIManager.Instance.OnCombatantRangedAttack(m_target, Controller, m_hasHit);

		m_target = null;
		m_loopTime = null;
		m_hasHit = false;
		CancelInvoke();
		base.Complete();
	}

	private void OnAnimationExit()
	{
		// The strike position is fixed when the opening animation ends, so a target that moves
		// afterwards is not followed.
		m_targetPosition = m_target.transform.position;

		// A random value passed through the curve and clamped to 0..1 scales
		// m_inaccuracyMagnitude. With the default linear curve and magnitude 2, a roll of 0.5
		// gives a 1-unit offset in a random direction about the actor's up axis.
		float inaccuracy = Mathf.Clamp01(m_inaccuracyCurve.Evaluate(UnityEngine.Random.value));
		float magnitude = inaccuracy * m_inaccuracyMagnitude;
		if (magnitude > 0.0f)
		{
			Vector3 offset = (Quaternion.AngleAxis(UnityEngine.Random.Range(-180.0f, +180.0f), transform.up) * Vector3.forward) * magnitude;
			m_targetPosition += offset;
		}

		GameObject.Instantiate(m_warningEffectPrefab, m_targetPosition, Quaternion.identity);

		m_loopTime = Time.time;
	}

	private void OnAnimationOutExit()
	{
		Complete();
	}

	private void OnHit()
	{
		m_hasHit = true;

		// Effects land at the stored position, not on a Targetable.
		CombatEffect.Apply(this, new CombatTarget(m_targetPosition), Actor.transform);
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
