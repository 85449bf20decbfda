/*
 * Applies the buff effects while the player's weapon or artifact ability is in the cooldown state
 * named by CooldownCondition, and reverts them when it is not. Effects are not applied on
 * activation. OnUpdate re-evaluates the condition each call and only applies or reverts when the
 * result changes. m_applied remembers the current state, so OnDeactivate only reverts if effects
 * are in place.
 */
using UnityEngine;

public class CombatBuffCooldown : CombatBuff
{
	private bool m_applied;

	public CombatBuffCooldown(CombatEffectBuffCooldown a_effect, Controller a_targetController) : base(a_effect, a_targetController)
	{
	}

	protected new CombatEffectBuffCooldown Effect
	{
		get { return base.Effect as CombatEffectBuffCooldown; }
	}

	protected override void OnDeactivate()
	{
		if (m_applied)
		{
			m_applied = false;

			RevertEffects();
		}
	}

	protected override void OnUpdate()
	{
		bool apply = false;

		// For a target that is not a PlayerController, apply stays false, so any applied effects
		// are reverted.
		PlayerController player = TargetController as PlayerController;
		if (player != null)
		{
			if ((Effect.CooldownAbility & CombatEffectBuffCooldown.Ability.Weapon) != 0)
			{
				Weapon weapon = player.Inventory.Weapon;
				if (weapon != null)
				{
					Ability ability = weapon.GetComponent<Ability>();

					if (ability != null)
					{
						if (ability.IsCoolingDown)
						{
							apply = Effect.CooldownCondition == CombatEffectBuffCooldown.Condition.NotAvailable;
						}
						else
						{
							apply =  Effect.CooldownCondition == CombatEffectBuffCooldown.Condition.Available;
						}
					}
				}
			}

			// When both ability flags are set and an artifact ability exists, this result replaces
			// the one computed for the weapon.
			if ((Effect.CooldownAbility & CombatEffectBuffCooldown.Ability.Artifact) != 0)
			{
				Artifact artifact = player.Inventory.Artifact;
				if (artifact != null)
				{
					Ability ability = artifact.GetComponent<Ability>();

					if (ability != null)
					{
						if (ability.IsCoolingDown)
						{
							apply = Effect.CooldownCondition == CombatEffectBuffCooldown.Condition.NotAvailable;
						}
						else
						{
							apply =  Effect.CooldownCondition == CombatEffectBuffCooldown.Condition.Available;
						}
					}
				}
			}
		}

		// Only a change of result triggers work. For example, with Condition.Available, a weapon
		// ability that stops cooling down applies effects once, and they stay until it starts
		// cooling down again.
		if (apply != m_applied)
		{
			m_applied = apply;
			if (m_applied)
			{
				ApplyEffects();
			}
			else
			{
				RevertEffects();
			}
		}
	}
}
