/*
 * Moves the player counter one step to an orthogonally adjacent slot, preferring the slot the
 * player came from. Apply picks the target, and a coroutine performs the move, completing the
 * result only after the counter arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Domain.Model.Data;

public class MoveBackEventResult : EncounterEventResult {
	public override void Apply() {
		MapLayout mapLayout = Map.Instance.MapLayout;
		MapLayoutSlot curSlot = mapLayout.LastSelectedSlot;
		
		List<MapLayoutSlot> slots = new List<MapLayoutSlot>();
		
		// Neighbours are checked right, left, up, then down; grid cells without a slot come back
		// null and are skipped.
		MapLayoutSlot adjSlot = mapLayout.GetSlot(curSlot.GridPosition + Vector2.right);
		
		if (adjSlot != null) {
			slots.Add(adjSlot);
		}
		
		adjSlot = mapLayout.GetSlot(curSlot.GridPosition - Vector2.right);
		
		if (adjSlot != null) {
			slots.Add(adjSlot);
		}
		
		adjSlot = mapLayout.GetSlot(curSlot.GridPosition + Vector2.up);
		
		if (adjSlot != null) {
			slots.Add(adjSlot);
		}
		
		adjSlot = mapLayout.GetSlot(curSlot.GridPosition - Vector2.up);
		
		if (adjSlot != null) {
			slots.Add(adjSlot);
		}
		
		MapLayoutSlot slot = mapLayout.PreviousSlot;
		
		// Falls back to a random neighbour when there is no previous slot or when it is not
		// adjacent.
		if (slot == null || !slots.Contains(slot)) {
			// pick random from adjacent slots
			slot = slots[UnityEngine.Random.Range(0, slots.Count)];
		}
		
		StartCoroutine(MovePlayer(slot));
	}
	
	private IEnumerator MovePlayer(MapLayoutSlot a_slot) {
		// Set before the move, so the map already treats the target as the current slot.
		Map.Instance.MapLayout.LastSelectedSlot = a_slot;
		
		yield return StartCoroutine(Map.Instance.PlayerCounter.MoveTo(a_slot));
		
		a_slot.UpdateSlot();
		
		Map.Instance.SelectableGroup.AddToHistory(a_slot.Selectable);
		
		// Completion is signalled only after the move and the history update.
		base.Apply();
	}
	
	public override string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager) {
		return string.Empty;
	}
}
