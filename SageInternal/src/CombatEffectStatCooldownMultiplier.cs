/// <summary>
/// Makes CombatEffectStat change the Controller's CooldownMultiplier; a target lacking a Controller
/// gives null, so Apply and Revert skip it.
/// </summary>
public class CombatEffectStatCooldownMultiplier : CombatEffectStat
{
	protected override string Name
	{
		get
		{
			return "Cooldown Multiplier";
		}
	}

	protected override ModifiableFloat Get(Targetable a_target)
	{
		Controller component = a_target.GetComponent<Controller>();
		if (component != null)
		{
			return component.CooldownMultiplier;
		}
		return null;
	}
}
