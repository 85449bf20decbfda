/// <summary>
/// Adjusts maximum health via the ModifyMaxHealth event of the target's Destroyable; without one
/// nothing is hooked.
/// </summary>
public class CombatEffectModifierMaxHealth : CombatEffectModifier
{
	protected override string Name
	{
		get
		{
			return "Max Health";
		}
	}

	protected override void Subscribe(Targetable a_target)
	{
		Destroyable component = a_target.GetComponent<Destroyable>();
		if (component != null)
		{
			component.ModifyMaxHealth += this.ModifyMaxHealth;
		}
	}

	protected override void Unsubscribe(Targetable a_target)
	{
		Destroyable component = a_target.GetComponent<Destroyable>();
		if (component != null)
		{
			component.ModifyMaxHealth -= this.ModifyMaxHealth;
		}
	}

	private void ModifyMaxHealth(Destroyable a_destroyable, ref float a_maxHealth)
	{
		// The event gives only the Destroyable, so its Targetable is fetched and passed first,
		// with base.Source second.
		Targetable component = a_destroyable.GetComponent<Targetable>();
		base.Modify(component, base.Source, ref a_maxHealth);
	}
}
