/// <summary>
/// Lets CombatEffectStat change EquipmentSuitOutgoingNegative on a PlayerController; targets
/// without one give null and are skipped by Apply and Revert.
/// </summary>
public class CombatEffectStatEquipmentSuitOutgoingNegative : CombatEffectStat
{
	protected override string Name
	{
		get
		{
			return "Equipment Suit Outgoing Negative";
		}
	}

	protected override ModifiableFloat Get(Targetable a_target)
	{
		PlayerController component = a_target.GetComponent<PlayerController>();
		if (component != null)
		{
			return component.EquipmentSuitOutgoingNegative;
		}
		return null;
	}
}
