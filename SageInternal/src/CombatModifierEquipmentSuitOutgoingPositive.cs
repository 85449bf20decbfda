/// <summary>
/// Uses PlayerController.Instance.EquipmentSuitOutgoingPostitive, converted to float, regardless of
/// the entity given.
/// </summary>
public class CombatModifierEquipmentSuitOutgoingPositive : CombatModifier
{
	protected override float GetValue(Targetable a_targetable)
	{
		return (float)PlayerController.Instance.EquipmentSuitOutgoingPostitive;
	}
}
