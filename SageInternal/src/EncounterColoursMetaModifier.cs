/*
 * Re-checks every slot of the current map layout against a category mask and a grid distance
 * whenever the player counter moves, playing the card's effects each time. Apply runs the check
 * once for the last selected slot before subscribing, so the layout already on the map is covered.
 * Revert runs it once more with proximity forced below zero, which no slot passes, and then
 * unsubscribes.
 */
using UnityEngine;

public class EncounterColoursMetaModifier : MetaModifier
{
    [SerializeField]
    private int m_proximity = 0;
    [SerializeField, HideInInspector]
    private Encounter.Category m_categories = 0;
    public Encounter.Category Categories { get { return m_categories; } set { m_categories = value; } }

    public override void Apply()
    {
        if (Map.Instance.MapLayout != null)
        {
            MapLayoutSlot slot = Map.Instance.MapLayout.LastSelectedSlot;
            if (slot != null)
            {
                OnMove(slot);
            }
        }
        Map.Instance.PlayerCounter.OnMoveEvent += OnMove;
    }

    public override void Revert()
    {
        if (Map.Instance.MapLayout != null)
        {
            MapLayoutSlot slot = Map.Instance.MapLayout.LastSelectedSlot;
            if (slot != null)
            {
                // A negative proximity makes InProximity false for every slot; the serialized
                // value is put back afterwards, so a later Apply starts from it.
                int proximity = m_proximity;
                m_proximity = -1;
                OnMove(slot);
                m_proximity = proximity;
            }
        }
        Map.Instance.PlayerCounter.OnMoveEvent -= OnMove;
    }

    private void OnMove(MapLayoutSlot a_slot)
    {
        OnTrigger();
        MapLayout mapLayout = Map.Instance.MapLayout;
        foreach (MapLayoutSlot slot in mapLayout.Slots)
        {
            EncounterCard card = slot.TopCard as EncounterCard;
            if (card != null && 
                (card.EncounterPrefab.Categories & m_categories) != 0 &&
                InProximity(a_slot, slot, mapLayout, m_proximity))
            {
                continue;
            }
        }
    }

    private bool InProximity(MapLayoutSlot a_currentSlot, MapLayoutSlot a_slot, MapLayout a_layout, int a_proximity)
    {
        // Tests only the slot itself and the four slots exactly a_proximity cells away along the
        // axes, not the cells in between. With proximity 2 from (3,3) it matches (3,3), (5,3),
        // (1,3), (3,5) and (3,1), but not (4,3).
        return a_proximity > -1 &&
            (a_proximity == 0 ||
            a_slot == a_currentSlot ||
            a_slot == a_layout.GetSlot(a_currentSlot.GridPosition + Vector2.right * a_proximity) ||
            a_slot == a_layout.GetSlot(a_currentSlot.GridPosition - Vector2.right * a_proximity) ||
            a_slot == a_layout.GetSlot(a_currentSlot.GridPosition + Vector2.up * a_proximity) ||
            a_slot == a_layout.GetSlot(a_currentSlot.GridPosition - Vector2.up * a_proximity));
    }
}
