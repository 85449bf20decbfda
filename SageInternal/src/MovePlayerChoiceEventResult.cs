/*
 * Lets the player pick any destination for the next move by unlocking every locked slot and
 * freezing lock changes. Lock changes are allowed again on all slots when the next encounter
 * starts.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.Model.Data;

public class MovePlayerChoiceEventResult : EncounterEventResult {
	private List<MapLayoutSlot> m_unlockedSlots = new List<MapLayoutSlot>();
	
	public override void Apply() {
		UnlockSlots();
		
		// Static event subscription; the handler removes itself, so it runs for the next encounter
		// only.
		Encounter.OnEncounterStarted += OnNextEncounterStarted;

		base.Apply();
	}
	
	private void OnNextEncounterStarted(Encounter a_encounter) {
		LockSlots();
		
		Encounter.OnEncounterStarted -= OnNextEncounterStarted;
	}
	
	private void UnlockSlots() {
		MapLayout mapLayout = Map.Instance.MapLayout;
		
		MapLayoutSlot[] lockedSlots = mapLayout.Slots.Where(s => s.IsUnlocked == false).ToArray();
		
		foreach (MapLayoutSlot slot in lockedSlots) {
			// A stairs-only slot stays locked while other locked slots exist; e.g. locked slots
			// [stairs, A] unlock only A, while a lone locked stairs slot is unlocked.
			if(slot.AllowedCategories == MapLayoutSlot.Category.Stairs && lockedSlots.Length > 1) {
				slot.IsUnlocked = false;
			} else {
				slot.IsUnlocked = true;
			}
			
			slot.CanChangeLock = false;
			
			m_unlockedSlots.Add(slot);
		}
		
		Map.Instance.UpdateSlots();
	}
	
	private void LockSlots() {
		foreach (MapLayoutSlot slot in Map.Instance.MapLayout.Slots) {
			slot.CanChangeLock = true;
			
			slot.UpdateSlot();
		}
	}
	
	public override string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager) {
		return string.Empty;
	}
}
