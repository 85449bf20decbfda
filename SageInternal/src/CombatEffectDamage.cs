/*
 * Deals damage to a target's Destroyable. The amount starts flat or scaled by attack damage, then
 * passes through the source's outgoing handler, the target's incoming handler, the block
 * multiplier and player armour before ApplyDamage.
 */
using UnityEngine;

public class CombatEffectDamage : CombatEffect
{
    #region Protected properties

    /// <summary>
    /// Runs even on blocked hits, so a block scales the damage instead of cancelling it.
    /// </summary>
    protected override bool ForceApplyWhenBlocked
    {
        get
        {
            return true;
        }
    }

    #endregion

	#region Protected methods

	protected override void Apply(ApplyContext a_context)
	{
		Targetable target = a_context.Target.Targetable;

		if (target != null)
		{
			Destroyable destroyable = target.GetComponent<Destroyable>();

			if (destroyable != null)
			{
				float damage = m_amount;
				// Handlers and the multiplier treat the hit as blocked only when this effect is
				// not set to apply when blocked.
				bool blocked = ((a_context.Blocked) && (!ApplyWhenBlocked));
				ICombatEffectContainer container = Container;
				Targetable source = container.Source;

				Controller sourceController = source.GetComponent<Controller>();

				if (sourceController != null)
				{
					// Scaling needs the source Controller; with none, the ratio is skipped and
					// m_amount is dealt raw. A ratio of 0.5 against attack damage 40 starts at 20.
					if (m_isRatio)
					{
						damage *= sourceController.CalculateAttackDamage();
					}

					Controller.ModifyDamageDelegate handler = sourceController.ModifyDamageOut;

					if (handler != null)
					{
						handler(container, target, ref damage, blocked);
					}
				}

				Controller targetController = destroyable.GetComponent<Controller>();

				if (targetController != null)
				{
					Controller.ModifyDamageDelegate handler = targetController.ModifyDamageIn;

					if (handler != null)
					{
						handler(container, target, ref damage, blocked);
					}

					if (damage > 0)
					{
						if (blocked)
						{
							damage *= targetController.BlockedDamageMultiplier;
						}

						PlayerController playerController = targetController as PlayerController;

						if (playerController != null)
						{
							Armour armour = playerController.Inventory.Armour;

							if (armour != null)
							{
								ArmourProperties properties = armour.Properties;

								// Armour removes its coverage share, capped at its value. For
								// example, 20 damage with Coverage 0.5 and Value 6 removes min(6,
								// 10) = 6, leaving 14.
								damage -= Mathf.Min(properties.Value, damage * properties.Coverage);
							}
						}
					}
				}

				// Any non-zero result is applied, including a negative one left by the handlers.
				if (damage != 0)
				{
					Destroyable.Damage damageInfo = new Destroyable.Damage();

					damageInfo.Container = Container;
					damageInfo.Amount = damage;

					destroyable.ApplyDamage(damageInfo);
				}
			}
		}
	}

	#endregion

    #region Combat effect interface

    public override string ToString()
    {
        if (m_isRatio)
        {
            return "Deals " + (m_amount * 100.0f) + "% attack damage to target";
        }
        else
        {
            return "Deals " + m_amount + " damage to target";
        }
    }

    #endregion

    #region Member variables

    [SerializeField]
    private float m_amount = 0.0f;

    [SerializeField]
    private bool m_isRatio = false;

    #endregion
}
