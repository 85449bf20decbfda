/*
 * Applies a max health multiplier while the item is equipped and removes the same value on
 * unequip, so both calls must see one m_maxHealth.
 */
using UnityEngine;

public class PlayerMaxHealthEquippedItemsMetaModifier : EquippedItemsMetaModifier
{
    [SerializeField]
    private float m_maxHealth;

    protected override void OnEquipped()
    {
        OnTrigger();
        Player.Instance.MaxHealth.AddMultiplier(m_maxHealth);
    }

    protected override void OnUnequipped()
    {
        OnTrigger();
        Player.Instance.MaxHealth.RemoveMultiplier(m_maxHealth);
    }
}
