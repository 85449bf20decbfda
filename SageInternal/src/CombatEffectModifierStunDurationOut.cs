/// <summary>
/// Adjusts the duration of stuns a target inflicts, via its Controller's ModifyStunDurationOut
/// event, with base.Modify doing the work on the event's container, target and duration.
/// </summary>
public class CombatEffectModifierStunDurationOut : CombatEffectModifier
{
	protected override string Name
	{
		get
		{
			return "Stun Duration Out";
		}
	}

	protected override void Subscribe(Targetable a_target)
	{
		Controller component = a_target.GetComponent<Controller>();
		// Targets lacking a Controller are skipped.
		if (component != null)
		{
			component.ModifyStunDurationOut += this.ModifyStunDuration;
		}
	}

	protected override void Unsubscribe(Targetable a_target)
	{
		Controller component = a_target.GetComponent<Controller>();
		if (component != null)
		{
			component.ModifyStunDurationOut -= this.ModifyStunDuration;
		}
	}

	private void ModifyStunDuration(ICombatEffectContainer a_container, Targetable a_target, ref float a_duration)
	{
		base.Modify(a_container, a_target, ref a_duration);
	}
}
