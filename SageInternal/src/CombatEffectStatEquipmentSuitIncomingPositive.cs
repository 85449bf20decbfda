/// <summary>
/// Targets the PlayerController's EquipmentSuitIncomingPostitive for CombatEffectStat; any target
/// without a PlayerController returns null and is left unchanged.
/// </summary>
public class CombatEffectStatEquipmentSuitIncomingPositive : CombatEffectStat
{
	protected override string Name
	{
		get
		{
			return "Equipment Suit Incoming Positive";
		}
	}

	protected override ModifiableFloat Get(Targetable a_target)
	{
		PlayerController component = a_target.GetComponent<PlayerController>();
		if (component != null)
		{
			return component.EquipmentSuitIncomingPostitive;
		}
		return null;
	}
}
