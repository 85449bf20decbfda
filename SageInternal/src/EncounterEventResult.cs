using UnityEngine;
using Domain.Model.Data;

/// <summary>
/// Base for every outcome. Subclasses that do asynchronous work call base.Apply only once that work
/// ends, because OnResultApplied fires from here.
/// </summary>
public abstract class EncounterEventResult : MonoBehaviour {
	public delegate void OnResultAppliedHandler(EncounterEventResult a_result);

	public OnResultAppliedHandler OnResultApplied;

	/// <summary>
	/// Result skips the "Complete" step when finishing the encounter
	/// </summary>
	public virtual bool SkipContinue {
		get { return false; }
	}
	
	/// <summary>
	/// Can the victory tokens be won after this result
	/// </summary>
	public virtual bool WinTokens {
		get { return m_winTokens; }
		set { m_winTokens = value; }
	}
	
	public virtual string LocalisedInstructionText {
		get { return string.Empty; }
	}

	[SerializeField]
	protected bool m_winTokens;
	
	public virtual void Apply() {
		Debug.Log("Applied Event Result: " + gameObject.name);
		
		// Only ever sets the encounter flag to true; a false value never clears a flag set
		// earlier.
		if (m_winTokens) {
			Encounter.Instance.WinTokens = true;
		}
		
		if (OnResultApplied != null) {
			OnResultApplied(this);
		}
	}
	
	public abstract string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager);
	
	public override string ToString() {
		// Example: "MapShuffleEventResult" becomes "MapShuffle".
		return GetType().ToString().Replace("EventResult", string.Empty);
	}
}
