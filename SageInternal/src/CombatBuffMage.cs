/*
 * Keeps effects applied except while the target's Actor is running an ActionBlock. After a block,
 * effects return only once no block has run for Effect.Interval seconds.
 */
using UnityEngine;

public class CombatBuffMage : CombatBuff
{
	private float? m_applyTime = null;
	private bool m_applied = false;

	public CombatBuffMage(CombatEffectBuffMage a_effect, Controller a_targetController) : base(a_effect, a_targetController)
	{
	}

	protected new CombatEffectBuffMage Effect
	{
		get { return base.Effect as CombatEffectBuffMage; }
	}

	protected override void OnActivate()
	{
		m_applied = true;

		ApplyEffects();
	}

	protected override void OnDeactivate()
	{
		if (m_applied)
		{
			m_applied = false;
			RevertEffects();
		}
	}

	/// <summary>
	/// Example: with an interval of 2, a block ending at t=10 schedules reapplication for t=12. A
	/// block starting at t=11 clears that schedule and reverts nothing further, since the effects
	/// are already off.
	/// </summary>
	protected override void OnUpdate()
	{
		Actor actor = TargetController.GetComponent<Actor>();

		ActionBlock runningAction = actor.GetRunningAction<ActionBlock>();

		if (runningAction != null)
		{
			m_applyTime = null;
		}

		if ((runningAction != null) && m_applied)
		{
			m_applied = false;
			RevertEffects();
		}

		if ((runningAction == null) && !m_applied)
		{
			if (!m_applyTime.HasValue)
			{
				m_applyTime = Time.time + Effect.Interval;
			}

			if ((m_applyTime.Value - Time.time) <= 0f)
			{
				m_applyTime = null;
				m_applied = true;

				ApplyEffects();
			}
		}
	}
}
