/*
 * Marks every stair card complete whenever a map layout finishes filling. When the player examines
 * an encounter while every other encounter card on the layout is complete, it pays gold once for
 * that layout. Apply also runs the fill step at once for a layout already on the map.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class ExplorersHelmetMetaModifier : MetaModifier
{
    [SerializeField]
    private int m_gold = 20;

    private bool m_triggered = false;

    public override void Apply()
    {
        Map.Instance.OnFillMapLayoutEnd.Add(OnFillMapLayout);
        Map.Instance.OnExamineEncounterCard += OnExamineEncounterCard;
        if (Map.Instance.MapLayout != null)
        {
            StartCoroutine(OnFillMapLayout(Map.Instance.MapLayout));
        }
    }

    public override void Revert()
    {
        Map.Instance.OnFillMapLayoutEnd.Remove(OnFillMapLayout);
        Map.Instance.OnExamineEncounterCard -= OnExamineEncounterCard;
    }

    private IEnumerator OnFillMapLayout(MapLayout a_mapLayout)
    {
        OnTrigger();
        // Cleared on each fill, so the gold can be earned again on every new layout.
        m_triggered = false;
        var slots = a_mapLayout.Slots.Where(s => s.TopCard && s.TopCard is StairCard);
        foreach (MapLayoutSlot slot in slots)
        {
            (slot.TopCard as StairCard).Complete = true;
            slot.RepositionCards();
        }
        yield break;
    }

    private void OnExamineEncounterCard(MapLayoutSlot a_slot, EncounterCard a_card)
    {
        bool visited = true;
        foreach (MapLayoutSlot slot in Map.Instance.MapLayout.Slots)
        {
            // Every other slot holding an encounter card must have it completed; a slot whose top card is not
            // an EncounterCard does not block the reward.
            visited &= slot == a_slot || !(slot.TopCard is EncounterCard) || ((EncounterCard)slot.TopCard).Complete;
        }

        // m_triggered limits the payment to one per layout, however many later examinations also
        // pass the check.
        if (visited && !m_triggered)
        {
            OnTrigger();
            m_triggered = true;
            Player.Instance.Gold += m_gold;
        }
    }
}
