using UnityEngine;

/// <summary>
/// Stacks cards for inspection with only the first one visible.
/// </summary>
public class InventoryInspectContainer : CardContainer
{
    [SerializeField]
    private int m_startingPanelDepth = 1;

    public override void AddCard(Card a_card, int a_index, string a_flightPath)
    {
        base.AddCard(a_card, a_index, a_flightPath);

        for (int i = 0; i < Cards.Count; i++)
        {
            // Earlier cards get higher depth, so the first card draws on top; example: with three
            // cards and start depth 1, depths are 4, 3, 2.
            Cards[i].CardTemplate.Panel.depth = m_startingPanelDepth + Cards.Count - i;
        }
    }

    protected override void OnCardAdded(Card a_card)
    {
        base.OnCardAdded(a_card);

        // Hide any new card as long as it's not the first in the list.
        if (m_cards.IndexOf(a_card) > 0)
        { a_card.Hide(); }
    }

    public override void RemoveCard(Card a_card)
    {
        base.RemoveCard(a_card);

        // Refresh the card alpha when discarding.
        a_card.Show();
        a_card.CardTemplate.Panel.SetDirty();
    }
}
