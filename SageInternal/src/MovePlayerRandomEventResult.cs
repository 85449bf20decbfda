/*
 * Moves the player counter to a randomly chosen slot, then completes once the move finishes.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Domain.Model.Data;

public class MovePlayerRandomEventResult : EncounterEventResult {
	public override void Apply() {
		StartCoroutine(MovePlayer());
	}
	
	private IEnumerator MovePlayer() {
		MapLayoutSlot slot = GetSlot();

		Map.Instance.MapLayout.LastSelectedSlot = slot;
		
		yield return StartCoroutine(Map.Instance.PlayerCounter.MoveTo(slot));
		
		slot.UpdateSlot();
		
		Map.Instance.SelectableGroup.AddToHistory(slot.Selectable);
		
		base.Apply();
	}
	
	private MapLayoutSlot GetSlot() {
		MapLayout mapLayout = Map.Instance.MapLayout;
		
		// Candidates are uncompleted slots, other than the current one, whose categories do not
		// include stairs.
		MapLayoutSlot[] slots = mapLayout.Slots.Where(s => s.IsComplete == false && s != mapLayout.LastSelectedSlot && (s.AllowedCategories & MapLayoutSlot.Category.Stairs) != MapLayoutSlot.Category.Stairs).ToArray();

		if (slots.Length <= 0) {
			// fallback to ignore stairs
			slots = mapLayout.Slots.Where(s => s != mapLayout.LastSelectedSlot).ToArray();
		}
		
		return slots[UnityEngine.Random.Range(0, slots.Length)];
	}
	
	public override string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager) {
		return string.Empty;
	}
}
