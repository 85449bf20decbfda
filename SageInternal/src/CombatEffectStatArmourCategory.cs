/// <summary>
/// Targets the CategoryModifier of a PlayerController's equipped armour; returns null, so nothing
/// changes, when either the controller or the armour is missing.
/// </summary>
public class CombatEffectStatArmourCategory : CombatEffectStat
{
	protected override string Name
	{
		get
		{
			return "Armour Category";
		}
	}

	protected override ModifiableFloat Get(Targetable a_target)
	{
		PlayerController component = a_target.GetComponent<PlayerController>();
		if (component != null)
		{
			Armour armour = component.Inventory.Armour;
			if (armour != null)
			{
				return armour.CategoryModifier;
			}
		}
		return null;
	}
}
