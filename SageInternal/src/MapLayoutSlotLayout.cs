/*
 * Keeps the base straight line but moves every non-encounter card by m_otherCardOffset. A
 * completed encounter card gets an extra half-turn about z on top of the base rotation.
 */
using UnityEngine;

public class MapLayoutSlotLayout : CardContainerLayout
{
    [SerializeField]
    private UnityEngine.Vector3 m_otherCardOffset;

    public override UnityEngine.Vector3 GetCardTargetPosition(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        var pos = base.GetCardTargetPosition(a_card, a_cards);
        // IsAssignableFrom also matches subclasses of EncounterCard, so those stay on the line.
        if (!typeof(EncounterCard).IsAssignableFrom(a_card.GetType()))
        {
            pos += this.m_otherCardOffset;
        }
        return pos;
    }

    public override Quaternion GetCardTargetRotation(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        var rot = base.GetCardTargetRotation(a_card, a_cards);
        if (a_card is EncounterCard)
        {
            EncounterCard encounterCard = (a_card as EncounterCard);
            if (encounterCard.Complete)
            {
                // The half-turn is applied after the base rotation, so under ObeyCardFlip a
                // flipped completed card ends at the plain m_rotation.
                rot *= Quaternion.Euler(0, 0, 180f);
            }
        }
        return rot;
    }
}
