/*
 * Holds a reaper in a vulnerable state: Begin plays the animation, makes the actor targetable and
 * watches its damage. The state ends once the health ratio has fallen by more than
 * m_damageThreshold since Begin, and Complete then removes the damage hook and disables targeting.
 */
using UnityEngine;

public class ActionReaperVulnerable : Action
{
	[SerializeField] private float m_damageThreshold = 0.34f;
	[SerializeField] private string m_animation = "Vulnerable";

	private float m_initialHealth;

	private ReaperController Controller
	{
		get { return Actor.GetComponent<ReaperController>(); }
	}

	private SageController Animator
	{
		get { return this.Controller.Model.Animator; }
	}

	private Targetable Targetable
	{
		get { return Actor.GetComponent<Targetable>(); }
	}

	private Destroyable Destroyable
	{
		get { return Actor.GetComponent<Destroyable>(); }
	}

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		Destroyable destroyable = this.Destroyable;

		destroyable.OnDamaged += this.OnDamaged;

		m_initialHealth = destroyable.HealthRatio;

		SageController animator = this.Animator;

		if (animator != null)
		{
			animator.SendMessage("Trigger", m_animation);
		}

		this.Targetable.enabled = true;

		return true;
	}

	public override void Complete()
	{
		this.Destroyable.OnDamaged -= this.OnDamaged;

		this.Targetable.enabled = false;

		base.Complete();
	}

	private void OnDamaged(Destroyable a_destroyable, Destroyable.Damage a_damage)
	{
		float health = a_destroyable.HealthRatio;

		// Measured against the ratio at Begin: from 0.9, a drop to 0.55 is 0.35 and ends the state
		// at the default 0.34, while a drop to 0.6 does not.
		if (m_initialHealth - health > m_damageThreshold)
		{
			this.Complete();
		}
	}
}
