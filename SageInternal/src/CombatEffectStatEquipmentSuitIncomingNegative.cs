/// <summary>
/// Makes CombatEffectStat offset or scale the PlayerController's EquipmentSuitIncomingNegative;
/// only targets with a PlayerController are affected, others return null.
/// </summary>
public class CombatEffectStatEquipmentSuitIncomingNegative : CombatEffectStat
{
	protected override string Name
	{
		get
		{
			return "Equipment Suit Incoming Negative";
		}
	}

	protected override ModifiableFloat Get(Targetable a_target)
	{
		PlayerController component = a_target.GetComponent<PlayerController>();
		if (component != null)
		{
			return component.EquipmentSuitIncomingNegative;
		}
		return null;
	}
}
