using UnityEngine;
using System.Linq;

/// <summary>
/// Ends removal of equipment. Added cards are discarded or returned to starting deck if they were removed.
/// </summary>
public class ReturnEquipmentEventResult : EncounterEventResult
{
    /// <summary>
    /// This must implement IRemoveEquipment; CheckRequirements reports an error otherwise, and
    /// Apply skips the returns.
    /// </summary>
    [SerializeField] EncounterEventResult m_removeEquipmentEventResult = null;


    /// <summary>
    /// Apply result.
    /// </summary>
    public override void Apply()
    {
        //Added cards still in hand go to the discard pile if they are default equipment, otherwise to the reserve deck
        var removeEventResult = m_removeEquipmentEventResult as IRemoveEquipment;
        if (removeEventResult != null)
        {
            foreach (var card in removeEventResult.AddedCards)
            {
                // Only added cards still in the equipment hand are moved; any the player has
                // already lost or discarded are left where they are.
                if (card.Container == DeckManager.Instance.PlayerEquipmentHand)
                {
                    // Default equipment is matched by card id, not by reference, so any copy of a
                    // default item goes to its discard deck.
                    if (Player.Instance.DefaultEquipment.Any(c => c.CardData.Id == card.CardData.Id))
                    {
                        CardManager.Instance.DealCard(card.Container, DeckManager.Instance.GetDiscardDeck(card), card);
                    }
                    else
                    {
                        CardManager.Instance.DealCard(card.Container, DeckManager.Instance.ReserveDeck, card);
                    }
                }
            }

            //Removed cards reactivate card and happy trails.
            foreach (var card in removeEventResult.RemovedCards)
            {
                // The removed cards are reactivated where they currently are; nothing here deals
                // them back to the hand.
                card.Activate();
            }
        }

        //complete encounter event
        base.Apply();
    }

    /// <summary>
    /// Check Requirements
    /// </summary>
    public override string CheckRequirements(Domain.Model.Data.ProfileData a_profileData
        , CardManager a_cardManager)
    {
        string result = string.Empty;

        if (m_removeEquipmentEventResult is IRemoveEquipment == false)
        {
            result = "Invalid event result";
        }

        return result;
    }
}
