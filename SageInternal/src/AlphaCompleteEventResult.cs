/*
 * Sets the static alpha-complete game-state flag before the base result handling runs, and never
 * reports unmet requirements.
 */
using UnityEngine;
using Domain.Model.Data;

public class AlphaCompleteEventResult : EncounterEventResult
{

	public override void Apply ()
	{
		GameState_AlphaEnd.AlphaComplete = true;

		base.Apply ();
	}

	public override string CheckRequirements (ProfileData a_profileData, CardManager a_cardManager)
	{
		return string.Empty;
	}
}
