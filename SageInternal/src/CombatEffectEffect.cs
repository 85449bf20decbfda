/*
 * Plays named effects by triggering a string on one entity's EffectSet against another entity's
 * Model. The effect set and the model are each resolved from a chosen entity: the hit target, the
 * container's source or the container itself. The choice can be narrowed to an item a player has
 * equipped. Apply plays the apply name, or the blocked name for a blocked hit, and Revert plays
 * the revert name. Either can have the container's hit suffix appended.
 */
using UnityEngine;

public class CombatEffectEffect : CombatEffect
{
    #region Member types

    /// <summary>
    /// Target is the target passed in the context and Source is the container's source Targetable.
    /// Self is the container itself, and it ignores any equipment choice.
    /// </summary>
    public enum Entity
    {
        Target,
        Source,
        Self
    }

    /// <summary>
    /// Inside this class Equipment names this enum, so the equipped item type has to be written
    /// global::Equipment.
    /// </summary>
    public enum Equipment
    {
        None,
        Weapon,
        Shield,
        Armour
    }

    #endregion

    #region Member methods

    /// <summary>
    /// Falls back from the equipped item to the entity's own model when the entity is not a player,
    /// the choice is None or the slot is empty. A null entity yields null. For example, Source with
    /// Shield on a player holding no shield returns the player's own model.
    /// </summary>
    private Model GetEntityModel(Entity a_entity, Equipment a_equipment, Targetable a_target)
    {
        Targetable targetable = null;

        switch (a_entity)
        {
            case Entity.Target:
            {
                targetable = a_target;
                break;
            }

            case Entity.Source:
            {
                targetable = Source;
                break;
            }

            case Entity.Self:
            {
                return Container.Model;
            }
        }

        if (targetable != null)
        {
            PlayerController controller = targetable.GetComponent<PlayerController>();

            if ((controller != null) && (a_equipment != Equipment.None))
            {
                global::Equipment equipment = null;

                switch (a_equipment)
                {
                    case Equipment.Weapon:
                    {
                        equipment = controller.Inventory.Weapon;
                        break;
                    }

                    case Equipment.Shield:
                    {
                        equipment = controller.Inventory.Shield;
                        break;
                    }

                    case Equipment.Armour:
                    {
                        equipment = controller.Inventory.Armour;
                        break;
                    }
                }

                if (equipment != null)
                {
                    return equipment.Model;
                }
            }

            return targetable.GetModel<Targetable>();
        }

        return null;
    }

    /// <summary>
    /// Resolves in the same order as GetEntityModel, so the same entity and equipment settings pick
    /// the effect set and the model from the same object.
    /// </summary>
    private EffectSet GetEntityEffectSet(Entity a_entity, Equipment a_equipment, Targetable a_target)
    {
        Targetable targetable = null;

        switch (a_entity)
        {
            case Entity.Target:
            {
                targetable = a_target;
                break;
            }

            case Entity.Source:
            {
                targetable = Source;
                break;
            }

            case Entity.Self:
            {
                return Container.EffectSet;
            }
        }

        if (targetable != null)
        {
            PlayerController controller = targetable.GetComponent<PlayerController>();

            if ((controller != null) && (a_equipment != Equipment.None))
            {
                global::Equipment equipment = null;

                switch (a_equipment)
                {
                    case Equipment.Weapon:
                    {
                        equipment = controller.Inventory.Weapon;
                        break;
                    }

                    case Equipment.Shield:
                    {
                        equipment = controller.Inventory.Shield;
                        break;
                    }

                    case Equipment.Armour:
                    {
                        equipment = controller.Inventory.Armour;
                        break;
                    }
                }

                if (equipment != null)
                {
                    return equipment.EffectSet;
                }
            }

            return targetable.GetEffectSet<Targetable>();
        }

        return null;
    }

    #endregion

    #region Protected methods

    protected override void Apply(ApplyContext a_context)
    {
		// The effect set comes from the source settings and the model from the target settings,
		// so, for example, a weapon's effects can be played on the hit target's model. Nothing
		// plays unless both are found.
		EffectSet effectSet = GetEntityEffectSet(m_sourceEntity, m_sourceEquipment, a_context.Target.Targetable);
        Model model = GetEntityModel(m_targetEntity, m_targetEquipment, a_context.Target.Targetable);

        if ((effectSet != null) && (model != null))
		{
			bool blocked = ((a_context.Blocked) && (!ApplyWhenBlocked));
			// A null or empty name for the chosen case plays nothing.
			string effect = blocked ? m_blockedEffect : m_applyEffect;

			if (!string.IsNullOrEmpty(effect))
			{
				if (m_useHitSuffix)
				{
					// The suffix is concatenated onto the chosen name, and the combined string is
					// what Trigger receives.
					effect += Container.CombatSourceInfo.HitEffectSuffix;
				}

				effectSet.Trigger(effect, model);
			}
		}
    }

    protected override void Revert(RevertContext a_context)
    {
		// Revert resolves entities against the target given to the static Revert, which is the
		// original target rather than any interceptor chosen during Apply.
		EffectSet effectSet = GetEntityEffectSet(m_sourceEntity, m_sourceEquipment, a_context.Target.Targetable);
        Model model = GetEntityModel(m_targetEntity, m_targetEquipment, a_context.Target.Targetable);

        if ((effectSet != null) && (model != null))
		{
			string effect = m_revertEffect;

			if (!string.IsNullOrEmpty(effect))
			{
				if (m_useHitSuffix)
				{
					effect += Container.CombatSourceInfo.HitEffectSuffix;
				}
				
				effectSet.Trigger(effect, model);
			}
		}
    }

    #endregion

    #region Combat effect interface

    public override string ToString()
    {
        return "Plays an effect";
    }

    #endregion

    #region Member variables

    [SerializeField]
    private string m_applyEffect = null;

	[SerializeField]
    private string m_revertEffect = null;

	[SerializeField]
	private string m_blockedEffect = null;

    [SerializeField]
    private Entity m_sourceEntity = Entity.Target;

    [SerializeField]
    private Equipment m_sourceEquipment = Equipment.None;

    [SerializeField]
    private Entity m_targetEntity = Entity.Target;

    [SerializeField]
    private Equipment m_targetEquipment = Equipment.None;

	[SerializeField]
    private bool m_useHitSuffix = false;

    #endregion
}
