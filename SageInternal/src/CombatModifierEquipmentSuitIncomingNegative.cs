/// <summary>
/// Returns the global PlayerController's EquipmentSuitIncomingNegative as a float, ignoring the
/// entity argument.
/// </summary>
public class CombatModifierEquipmentSuitIncomingNegative : CombatModifier
{
	protected override float GetValue(Targetable a_targetable)
	{
		return (float)PlayerController.Instance.EquipmentSuitIncomingNegative;
	}
}
