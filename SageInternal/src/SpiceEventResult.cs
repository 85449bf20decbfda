using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base class for an event result that targets a spice slot.
/// </summary>
public class SpiceEventResult : EncounterEventResult
{
    /// <summary>
    /// The minimum path node count, minus one, from the last selected slot. With 0, every valid
    /// slot qualifies.
    /// </summary>
    [SerializeField] protected int m_proximity = 0;

    /// <summary>
    /// Get slot that will be the target of spice placement.
    /// </summary>
    protected MapLayoutSlot GetTargetSlot()
    {
        var mapLayout = Map.Instance.MapLayout;
        var originSlot = mapLayout.LastSelectedSlot;

        //Get a list of slots that will serve as possible locations to spawn the spice
        List<MapLayoutSlot> slots = mapLayout.Slots.Where(s => s != mapLayout.Entry && s != originSlot).ToList();

        //Find slots that target slot is not complete and does not yet have spice
        var validSlots = slots.Where(s => s.IsComplete == false && s.Spices.Count == 0).ToList();

        //Remove slots that are farther away from origin than proximity allows
        if (originSlot != null)
        {
            // The loop runs in reverse so RemoveAt doesn't skip the element after each one
            // removed.
            for (int i = validSlots.Count - 1; i >= 0; i--)
            {
                var slot = validSlots[i];
                List<SimplePathNode> path = Map.Instance.PathFinder.FindPath(originSlot.SimplePathNode, slot.SimplePathNode);
                // Slots closer than the proximity are dropped. With proximity 2, a path must have
                // at least 3 nodes.
                if (path.Count < m_proximity + 1)
                {
                    validSlots.RemoveAt(i);
                }
            }
        }

        //If there is at least one valid slot - select a valid slot
        if (validSlots.Count > 0)
        {
            return validSlots[Random.Range(0, validSlots.Count)];
        }

        // With no valid slot, a random slot is used even if it is already complete or already has
        // spice.
        return slots.ElementAt(Random.Range(0, slots.Count));
    }

    /// <summary>
    /// Check Requirements
    /// </summary>
    public override string CheckRequirements(Domain.Model.Data.ProfileData a_profileData
        , CardManager a_cardManager)
    {
        string result = string.Empty;
        return result;
    }
}
