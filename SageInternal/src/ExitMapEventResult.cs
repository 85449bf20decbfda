/*
 * Waits for the encounter panel to end, then advances the dungeon to its next level once.
 */
using Domain.Model.Data;

public class ExitMapEventResult : EncounterEventResult {
	public override void Apply() {
		// Subscribed before base.Apply; OnContinue removes itself, so the level advance happens
		// only once.
		UIManager.Instance.EncounterEventPanel.OnEndEncounter += OnContinue;
		
		base.Apply();
	}
	
	private void OnContinue() {
		DungeonManager.Instance.Dungeon.NextLevel();
		
		UIManager.Instance.EncounterEventPanel.OnEndEncounter -= OnContinue;
	}
	
	public override string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager) {
		return string.Empty;
	}
}
