/*
 * While the base class reports every listed item equipped, each completed combat restores the
 * player's health to the current max health.
 */
using UnityEngine;

public class HealOnCombatWinEquippedItemsMetaModifier : EquippedItemsMetaModifier
{
    protected override void OnEquipped()
    {
        Encounter.OnCombatComplete += OnCombatComplete;
    }

    protected override void OnUnequipped()
    {
        Encounter.OnCombatComplete -= OnCombatComplete;
    }

    private void OnCombatComplete()
    {
        OnTrigger();
        Player.Instance.Health = Player.Instance.MaxHealth;
    }
}
