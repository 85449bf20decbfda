/*
 * After each encounter that had no combat, pays gold for the modifier cards in the player's
 * modifier hand, with separate rates for blessings and curses.
 */
using UnityEngine;

public class GoldPerModifierAfterNonCombatMetaModifier : MetaModifier
{
    [SerializeField]
    private int m_goldPerBlessing = 0;
    [SerializeField]
    private int m_goldPerCurse = 0;

    public override void Apply()
    {
        Encounter.OnEncounterComplete += OnEncounterComplete;
    }

    public override void Revert()
    {
        Encounter.OnEncounterComplete -= OnEncounterComplete;
    }

    private void OnEncounterComplete(Encounter a_encounter)
    {
        if (!a_encounter.HadCombat)
        {
            var cards = DeckManager.Instance.PlayerModifierHand.Cards;
            int numBlessings = 0;
            int numCurses = 0;
            foreach (Card card in cards)
            {
                ModifierCard modifierCard = card as ModifierCard;
                if (modifierCard != null)
                {
                    // Any modifier type other than Blessing is counted at the curse rate.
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
            // Rates may cancel out or go negative: 2 blessings at 3 and 1 curse at -1 give 5 gold,
            // and a total of 0 skips the trigger.
            int goldValue = numBlessings * m_goldPerBlessing + numCurses * m_goldPerCurse;
            if (goldValue != 0)
            {
                OnTrigger();
                Player.Instance.Gold += goldValue;
            }
        }
    }
}
