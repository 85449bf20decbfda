/// <summary>
/// Points CombatEffectStat at a Destroyable's MaxHealth; objects without a Destroyable give null
/// and stay unchanged.
/// </summary>
public class CombatEffectStatMaxHealth : CombatEffectStat
{
	protected override string Name
	{
		get
		{
			return "Maximum Health";
		}
	}

	protected override ModifiableFloat Get(Targetable a_target)
	{
		Destroyable component = a_target.GetComponent<Destroyable>();
		if (component != null)
		{
			return component.MaxHealth;
		}
		return null;
	}
}
