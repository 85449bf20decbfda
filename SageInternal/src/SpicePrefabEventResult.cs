using UnityEngine;

/// <summary>
/// Event Result that adds a spice slice to the map.
/// </summary>
public class SpicePrefabEventResult : SpiceEventResult
{
	[SerializeField] private Spice m_spicePrefab = null;


	/// <summary>
	/// Apply result.
	/// </summary>
	public override void Apply()
	{
		// Instantiate spice
		var spice = Instantiate(m_spicePrefab) as Spice;
		// The instance keeps a reference to its source prefab.
		spice.Prefab = m_spicePrefab;

		// Attach it to a random tile
		MapLayoutSlot targetSlot = GetTargetSlot();
		// Position, rotation and scale are reset so the spice sits exactly at the tile's origin.
		spice.transform.parent = targetSlot.transform;
		spice.transform.localPosition = Vector3.zero;
		spice.transform.localRotation = Quaternion.identity;
		spice.transform.localScale = Vector3.one;

		// Make the tile aware of it
		targetSlot.AddSpice (spice);

		base.Apply();
	}

	/// <summary>
	/// Check Requirements
	/// </summary>
	public override string CheckRequirements(Domain.Model.Data.ProfileData a_profileData
        , CardManager a_cardManager)
	{
		string result = string.Empty;
		if (m_spicePrefab == null)
		{
			result = "No spice prefab specified";
		}
		return result;
	}
}
