/// <summary>
/// Adjusts healing a target gives out by hooking its Controller's ModifyHealOut event; each amount
/// goes through base.Modify with the event's container and target unchanged.
/// </summary>
public class CombatEffectModifierHealOut : CombatEffectModifier
{
	protected override string Name
	{
		get
		{
			return "Heal Out";
		}
	}

	protected override void Subscribe(Targetable a_target)
	{
		Controller component = a_target.GetComponent<Controller>();
		// Skipped when the target has no Controller.
		if (component != null)
		{
			component.ModifyHealOut += this.ModifyHeal;
		}
	}

	protected override void Unsubscribe(Targetable a_target)
	{
		Controller component = a_target.GetComponent<Controller>();
		if (component != null)
		{
			component.ModifyHealOut -= this.ModifyHeal;
		}
	}

	private void ModifyHeal(ICombatEffectContainer a_container, Targetable a_target, ref float a_heal)
	{
		base.Modify(a_container, a_target, ref a_heal);
	}
}
