/// <summary>
/// Points CombatEffectStat at the Controller's AttackDamage value; targets without a Controller
/// yield null and are left untouched.
/// </summary>
public class CombatEffectStatAttackDamage : CombatEffectStat
{
	protected override string Name
	{
		get
		{
			return "Attack Damage";
		}
	}

	protected override ModifiableFloat Get(Targetable a_target)
	{
		Controller component = a_target.GetComponent<Controller>();
		if (component != null)
		{
			return component.AttackDamage;
		}
		return null;
	}
}
