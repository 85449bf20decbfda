/*
 * Result with no effect beyond the base Apply and with no requirements.
 */
using Domain.Model.Data;

public class EmptyEventResult : EncounterEventResult {
	public override string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager) {
		return string.Empty;
	}
}
