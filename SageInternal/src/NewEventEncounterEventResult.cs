/*
 * Queues a configured follow-up event on a given encounter, then completes.
 */
using UnityEngine;
using Domain.Model.Data;

public class NewEventEncounterEventResult : EncounterEventResult {
	[SerializeField]
	private Encounter m_encounter;
	
	[SerializeField]
	private EncounterEvent m_goToEncounterEvent;

	public EncounterEvent TargetEvent {
		get { return m_goToEncounterEvent; }
	}
	
	public override void Apply() {
		m_encounter.QueueEvent(m_goToEncounterEvent);
		
		base.Apply();
	}
	
	public override string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager) {
		string output = string.Empty;
		
		if (m_encounter == null) {
			// Both checks run, so missing values give a combined message, with each part ending in
			// a space.
			output += "Parent encounter not specified. ";
		}
		
		if (m_goToEncounterEvent == null) {
			output += "No target event specified. ";
		}
		
		return output;
	}
}
