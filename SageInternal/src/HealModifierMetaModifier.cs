/*
 * Changes each health adjustment that Player reports by a fixed amount for each modifier card in
 * the player's modifier hand.
 */
using UnityEngine;

public class HealModifierMetaModifier : MetaModifier
{
    [SerializeField]
    private int m_healPerBlessing = 0;
    [SerializeField]
    private int m_healPerCurse = 0;

    public override void Apply()
    {
        Player.Instance.OnHealthAdjusted += OnHealthAdjusted;
    }

    public override void Revert()
    {
        Player.Instance.OnHealthAdjusted -= OnHealthAdjusted;
    }

    private int OnHealthAdjusted(int a_diff)
    {
        var cards = DeckManager.Instance.PlayerModifierHand.Cards;
        int numBlessings = 0;
        int numCurses = 0;
        foreach (Card card in cards)
        {
            ModifierCard modifierCard = card as ModifierCard;
            if (modifierCard != null)
            {
                // Every modifier type other than Blessing counts toward the curse rate.
                if (modifierCard.Type == ModifierCard.ModifierType.Blessing)
                {
                    ++numBlessings;
                }
                else
                {
                    ++numCurses;
                }
            }
        }

        // With no modifier cards the diff passes through unchanged and nothing triggers. Otherwise
        // 2 blessings at 1 and 1 curse at -1 turn a diff of 10 into 11.
        if (numBlessings > 0 || numCurses > 0)
        {
            OnTrigger();
            a_diff += m_healPerBlessing * numBlessings;
            a_diff += m_healPerCurse * numCurses;
        }

        return a_diff;
    }
}
