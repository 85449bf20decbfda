/*
 * Flips face up every top card on the map whose encounter belongs to m_category, once on Apply and
 * again after each map layout fill; Revert only stops the later reveals.
 */
using System.Collections;
using UnityEngine;

public class RevealEncounterTypeMetaModifier : MetaModifier
{
    [SerializeField]
    private MapLayoutSlot.Category m_category;

    public override void Apply()
    {
        StartCoroutine(RevealCards(Map.Instance.MapLayout));
        Map.Instance.OnFillMapLayoutEnd.Add(RevealCards);
    }

    public override void Revert()
    {
        Map.Instance.OnFillMapLayoutEnd.Remove(RevealCards);
    }

    private IEnumerator RevealCards(MapLayout a_mapLayout)
    {
        // Counts as triggered once per call, even if no slot matches.
        OnTrigger();
        foreach (MapLayoutSlot slot in a_mapLayout.Slots)
        {
            EncounterCard card = slot.TopCard as EncounterCard;
            if (card.EncounterPrefab.MapCategory == m_category)
            {
                card.Flipped = true;
                slot.RepositionCards();
            }
        }

        yield break;
    }
}
