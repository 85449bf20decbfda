/// <summary>
/// Points CombatEffectStat at the Controller's AttackSpeed; without a Controller, Get returns null
/// and nothing changes.
/// </summary>
public class CombatEffectStatAttackSpeed : CombatEffectStat
{
	protected override string Name
	{
		get
		{
			return "Attack Speed";
		}
	}

	protected override ModifiableFloat Get(Targetable a_target)
	{
		Controller component = a_target.GetComponent<Controller>();
		if (component != null)
		{
			return component.AttackSpeed;
		}
		return null;
	}
}
