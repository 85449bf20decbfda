/*
 * Reports whether the player holds a copy of the referenced card. Cards are matched by
 * CardData.Id, so any instance of that card counts. The editor variant instead asks whether the
 * profile's card set contains the card.
 */
using System.Linq;
using Domain.Model.Data;
using UnityEngine;

/// <summary>
/// Returns true if a card of the associated cardID is in the player's hand.
/// </summary>
public class CardChoiceCondition : ChoiceCondition
{
    [SerializeField] Card m_cardPrefab;
    [SerializeField] bool m_checkReserve;

    protected override bool ProcessCondition()
    {
        var deckManager = DeckManager.Instance;
        var hasCard = deckManager.PlayerEquipmentHand.Cards.Any(c => c.CardData.Id == m_cardPrefab.CardData.Id)
            || deckManager.PlayerModifierHand.Cards.Any(c => c.CardData.Id == m_cardPrefab.CardData.Id);

        // The reserve deck is searched only when m_checkReserve is set; otherwise only the
        // equipment and modifier hands count.
        if (m_checkReserve)
        {
            hasCard = hasCard || deckManager.ReserveDeck.Cards.Any(c => c.CardData.Id == m_cardPrefab.CardData.Id);
        }

        return hasCard;
    }

    protected override bool EditorProcessCondition(ProfileData a_profile, CardManager a_cardManager)
    {
        return a_cardManager.GetCardsFromCardSetData<Card>(a_profile.CardSetData, c => c.CardData.Id == m_cardPrefab.CardData.Id).Count > 0;
    }
}
