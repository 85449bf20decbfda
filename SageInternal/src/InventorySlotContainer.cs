/*
 * Clips its cards to an external UI panel and enables its selectable only while it holds cards.
 * Setting ClippingPanel copies the panel's clipping onto every card, dividing the clip size by
 * each card's target scale. Added cards take the clipping and removed cards lose it. LateUpdate
 * recomputes each card's clip offset every frame from where the panel sits in the card's local
 * space.
 */
using UnityEngine;

public class InventorySlotContainer : CardContainer
{
    private UIPanel m_clippingPanel;
    public UIPanel ClippingPanel
    {
        set
        {
            m_clippingPanel = value;

            foreach (Card card in Cards)
            {
                SetClippingPanel(card, m_clippingPanel);
            }
        }
    }

    protected override void Start()
    {
        base.Start();

        CheckSelectable();
    }

    public override void AddCard(Card a_card, int a_index, string a_flightPath)
    {
        base.AddCard(a_card, a_index, a_flightPath);

        // Applied after the base add so the card is already in Cards when its target scale is
        // read.
        SetClippingPanel(a_card, m_clippingPanel);

        CheckSelectable();
    }

    protected override void OnCardAdded(Card a_card)
    {
        base.OnCardAdded(a_card);

        // UI panel depth must be >=1 in order for clipping to work.
        a_card.CardTemplate.Panel.depth = 1;
    }

    public override void RemoveCard(Card a_card)
    {
        base.RemoveCard(a_card);

        // Clipping is cleared so the card is no longer cut by this panel after it leaves.
        SetClippingPanel(a_card, null);

        CheckSelectable();
    }

    private void SetClippingPanel(Card a_card, UIPanel a_clippingPanel)
    {
        UIPanel cardPanel = a_card.CardTemplate.Panel;
        if (cardPanel != null)
        {
            if (a_clippingPanel != null)
            {
                cardPanel.clipping = a_clippingPanel.clipping;

                Vector3 cardScale = Layout.GetCardTargetScale(a_card, Cards);
                Vector4 clipRegion = a_clippingPanel.baseClipRegion;
                // The clip size is divided by the card's scale: a 400×200 region on a card at
                // scale 2 becomes 200×100 on the card's panel.
                Vector2 clipSize = new Vector2(clipRegion.z / cardScale.x, clipRegion.w / cardScale.y);
                cardPanel.baseClipRegion = new Vector4(clipRegion.x, clipRegion.y, clipSize.x, clipSize.y);
                cardPanel.clipSoftness = a_clippingPanel.clipSoftness;
            }
            else
            {
                cardPanel.clipping = UIDrawCall.Clipping.None;
            }
        }
    }

    protected void LateUpdate()
    {
        foreach (Card card in Cards)
        {
            if (m_clippingPanel != null)
            {
                UIPanel cardPanel = card.CardTemplate.Panel;

                Vector3 cardScale = Layout.GetCardTargetScale(card, Cards);
                Vector3 invScale = new Vector3(1f / cardScale.x, 1f / cardScale.y, 1f / cardScale.z);
                // Combines the panel's clip offset, scaled by the inverse card scale, with the
                // panel's position in card-local space. Running each frame keeps moving cards
                // clipped in place; with no panel set, nothing changes.
                Vector3 offset = card.transform.InverseTransformPoint(m_clippingPanel.transform.position);
                cardPanel.clipOffset = Vector2.Scale(m_clippingPanel.clipOffset, invScale) + new Vector2(offset.x, offset.y);
            }
        }
    }

    private void CheckSelectable()
    {
        // Called from Start and after each add and remove, so the selectable tracks whether the
        // slot has any cards.
        m_selectable.enabled = m_cards.Count > 0;
    }
}
