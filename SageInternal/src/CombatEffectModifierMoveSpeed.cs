/// <summary>
/// Adjusts a target's move speed through its Controller's ModifyMoveSpeed event, skipping targets
/// without a Controller.
/// </summary>
public class CombatEffectModifierMoveSpeed : CombatEffectModifier
{
	protected override string Name
	{
		get
		{
			return "Move Speed";
		}
	}

	protected override void Subscribe(Targetable a_target)
	{
		Controller component = a_target.GetComponent<Controller>();
		if (component != null)
		{
			component.ModifyMoveSpeed += this.ModifyMoveSpeed;
		}
	}

	protected override void Unsubscribe(Targetable a_target)
	{
		Controller component = a_target.GetComponent<Controller>();
		if (component != null)
		{
			component.ModifyMoveSpeed -= this.ModifyMoveSpeed;
		}
	}

	private void ModifyMoveSpeed(Controller a_controller, ref float a_moveSpeed)
	{
		// The event carries only the Controller, so its Targetable is fetched and passed to
		// base.Modify ahead of base.Source.
		Targetable component = a_controller.GetComponent<Targetable>();
		base.Modify(component, base.Source, ref a_moveSpeed);
	}
}
