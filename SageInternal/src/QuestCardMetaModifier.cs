/*
 * Deals this modifier's card face down onto a map slot chosen by GetTargetContainer and, after the
 * transition, invokes OnCardPlacedAction. Only default-category slots other than the origin are
 * considered. It prefers unfinished ones without another quest card that lie far enough along a
 * path from the origin, then any unfinished one, then any default one. MinDistance and OriginSlot
 * must be set before Apply, which picks the slot at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuestCardMetaModifier : MetaModifier
{
    private int m_minDistance;

    private MapLayoutSlot m_originSlot;

    public System.Action<QuestCardMetaModifier> OnCardPlacedAction { get; set; }

    public int MinDistance
    {
        set { m_minDistance = value; }
    }

    public MapLayoutSlot OriginSlot
    {
        set { m_originSlot = value; }
    }

    public override void Apply()
    {
        CardContainer targetCardContainer = GetTargetContainer(Map.Instance.MapLayout);
        StartCoroutine(PlaceCard(targetCardContainer));
    }

    /// <summary>
    /// Empty: a placed card stays where it was dealt.
    /// </summary>
    public override void Revert()
    {
    }

    private IEnumerator PlaceCard(CardContainer a_cardContainer)
    {
        Card.Flipped = false;

        CardManager.Instance.DealCard(Card.Container, a_cardContainer, Card);
        yield return StartCoroutine(a_cardContainer.WaitForCardTransitions());

        if (OnCardPlacedAction != null)
        {
            OnCardPlacedAction(this);
        }
    }

    private CardContainer GetTargetContainer(MapLayout a_mapLayout)
    {
        IEnumerable<MapLayoutSlot> defaultSlots = a_mapLayout.Slots.Where(s => s != m_originSlot && (s.TopCard as EncounterCard).EncounterPrefab.MapCategory == MapLayoutSlot.Category.Default);
        List<MapLayoutSlot> emptySlots = defaultSlots.Where(s => !s.IsComplete && !s.TopCard.MetaModifiers.Any(m => m is QuestCardMetaModifier)).ToList();
        List<MapLayoutSlot> validSlots = new List<MapLayoutSlot>();

        // With no origin slot, validSlots stays empty and the choice falls back to emptySlots.
        if (m_originSlot != null)
        {
            for (int i = emptySlots.Count - 1; i >= 0; i--)
            {
                MapLayoutSlot slot = emptySlots[i];

                List<SimplePathNode> path = Map.Instance.PathFinder.FindPath(m_originSlot.SimplePathNode, slot.SimplePathNode);
                // The path list needs at least m_minDistance + 2 nodes, so with m_minDistance 3 a
                // path of 5 nodes passes and one of 4 does not.
                if (path.Count >= m_minDistance + 2)
                {
                    validSlots.Add(slot);
                }
            }
        }

        if (validSlots.Count > 0)
        {
            return validSlots[UnityEngine.Random.Range(0, validSlots.Count)];
        }
        else if (emptySlots.Count > 0)
        {
            return emptySlots[UnityEngine.Random.Range(0, emptySlots.Count)];
        }
        else
        {
            return defaultSlots.ElementAt(UnityEngine.Random.Range(0, defaultSlots.Count()));
        }
    }
}
