/*
 * Splits the list into two independent rows: encounter cards step by m_cardSpacing from the
 * origin, and all other cards step by m_monsterCardOffset from m_initialMonsterCardOffset. A
 * card's place in its row counts only the same-kind cards before it, so mixing kinds in the list
 * leaves no gaps. Encounter cards also get their own scale.
 */
using UnityEngine;

public class EncounterContainerLayout : CardContainerLayout
{
    [SerializeField]
    private UnityEngine.Vector3 m_initialMonsterCardOffset;

    [SerializeField]
    private UnityEngine.Vector3 m_monsterCardOffset;

    [SerializeField]
    private UnityEngine.Vector3 m_encounterCardScale = UnityEngine.Vector3.one;

    public override Vector3 GetCardTargetPosition(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        if (a_card is EncounterCard)
        {
            int encounterIndex = 0;
            // For the list [E1, M1, E2, M2], E2 gets row index 1 and M2 gets row index 1.
            for (int i = 0; i < a_cards.Count; i++)
            {
                Card card = a_cards[i];
                if (card == a_card)
                {
                    break;
                }
                else if (card is EncounterCard)
                {
                    encounterIndex++;
                }
            }
            return this.m_cardSpacing * (float)encounterIndex;
        }
        else
        {
            int monsterIndex = 0;
            for (int j = 0; j < a_cards.Count; j++)
            {
                Card card = a_cards[j];
                if (card == a_card)
                {
                    break;
                }
                else if (!(card is EncounterCard))
                {
                    monsterIndex++;
                }
            }
            return this.m_initialMonsterCardOffset + this.m_monsterCardOffset * (float)monsterIndex;
        }
    }

    public override Vector3 GetCardTargetScale(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        if (a_card is EncounterCard)
            return this.m_encounterCardScale;
        // Non-encounter cards fall back to the base scale.
        return base.GetCardTargetScale(a_card, a_cards);
    }
}
