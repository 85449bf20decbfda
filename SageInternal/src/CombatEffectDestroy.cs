/*
 * Applies damage equal to the target Destroyable's CalculateMaxHealth through ApplyDamage,
 * attributed to this effect's container. Revert is not overridden.
 */
using UnityEngine;

public class CombatEffectDestroy : CombatEffect
{
    #region Protected methods

    protected override void Apply(ApplyContext a_context)
    {
		Targetable target = a_context.Target.Targetable;

        if (target != null)
        {
			Destroyable destroyable = target.GetComponent<Destroyable>();

			if (destroyable != null)
			{
				Destroyable.Damage damage = new Destroyable.Damage();

				damage.Container = Container;
				damage.Amount = destroyable.CalculateMaxHealth();

				destroyable.ApplyDamage(damage);
			}
        }
    }

    #endregion

    #region Combat effect interface

    public override string ToString()
    {
        return "Destroys the target";
    }

    #endregion
}
