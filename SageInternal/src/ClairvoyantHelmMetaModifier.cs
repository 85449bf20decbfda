/*
 * When the encounter panel reports that chance cards were created, picks one failure or
 * huge-failure card at random among them and reveals it through its template's ShowFail. The
 * modifier triggers only when such a card exists.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class ClairvoyantHelmMetaModifier : MetaModifier 
{
    public override void Apply()
    {
        UIManager.Instance.EncounterEventPanel.OnChanceCardsCreated += OnChanceCardsCreated;
    }

    public override void Revert()
    {
        UIManager.Instance.EncounterEventPanel.OnChanceCardsCreated -= OnChanceCardsCreated;
    }

    private void OnChanceCardsCreated()
    {
        // A copy is shuffled so the container's own order is left as it is; FirstOrDefault then
        // takes a random matching card.
        List<Card> cards = new List<Card>(DeckManager.Instance.CardChoiceContainer.Cards);
        cards.Shuffle();
        Card card = cards.FirstOrDefault(c => (c as ChanceCard).ChanceType == ChanceType.Failure || (c as ChanceCard).ChanceType == ChanceType.HugeFailure);
        if (card != null)
        {
            OnTrigger();
            ChanceCardTemplate template = card.CardTemplate as ChanceCardTemplate;
            // OnTrigger has already run even if the card has no chance card template.
            if (template != null)
            {
                template.ShowFail();
            }
        }
    }
}
