/// <summary>
/// Adjusts healing received by a target by hooking its Controller's ModifyHealIn event and passing
/// each amount, with the container and target given by the event, through base.Modify.
/// </summary>
public class CombatEffectModifierHealIn : CombatEffectModifier
{
	protected override string Name
	{
		get
		{
			return "Heal In";
		}
	}

	protected override void Subscribe(Targetable a_target)
	{
		Controller component = a_target.GetComponent<Controller>();
		// No Controller, no hook.
		if (component != null)
		{
			component.ModifyHealIn += this.ModifyHeal;
		}
	}

	protected override void Unsubscribe(Targetable a_target)
	{
		Controller component = a_target.GetComponent<Controller>();
		if (component != null)
		{
			component.ModifyHealIn -= this.ModifyHeal;
		}
	}

	private void ModifyHeal(ICombatEffectContainer a_container, Targetable a_target, ref float a_heal)
	{
		base.Modify(a_container, a_target, ref a_heal);
	}
}
