/*
 * After each completed combat, counts the modifier cards of the configured type in the player's
 * modifier hand and raises max health by m_maxHealth per card; for example, 2 matching cards at 5
 * add an offset of 10.
 */
using System.Linq;
using UnityEngine;

public class PlayerMaxHealthModifierOnCombatWinMetaModifier : MetaModifier
{
    [SerializeField]
    private ModifierCard.ModifierType m_modifierType;

    [SerializeField]
    private float m_maxHealth;

    public override void Apply()
    {
        Encounter.OnCombatComplete += OnCombatComplete;
    }

    public override void Revert()
    {
        Encounter.OnCombatComplete -= OnCombatComplete;
    }

    private void OnCombatComplete()
    {
        int count = DeckManager.Instance.PlayerModifierHand.Cards.Count((Card c) => (c as ModifierCard).Type == m_modifierType);
        if (count > 0)
        {
            OnTrigger();
            Player.Instance.MaxHealth.AddOffset(m_maxHealth * count);
        }
    }
}
