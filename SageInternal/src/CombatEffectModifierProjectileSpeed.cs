/// <summary>
/// Adjusts projectile speed for a target by hooking its Controller's ModifyProjectileSpeed event;
/// Subscribe and Unsubscribe both look the Controller up again and do nothing without one.
/// </summary>
public class CombatEffectModifierProjectileSpeed : CombatEffectModifier
{
	protected override string Name
	{
		get
		{
			return "Projectile Speed";
		}
	}

	protected override void Subscribe(Targetable a_target)
	{
		Controller component = a_target.GetComponent<Controller>();
		if (component != null)
		{
			component.ModifyProjectileSpeed += this.ModifyProjectileSpeed;
		}
	}

	protected override void Unsubscribe(Targetable a_target)
	{
		Controller component = a_target.GetComponent<Controller>();
		if (component != null)
		{
			component.ModifyProjectileSpeed -= this.ModifyProjectileSpeed;
		}
	}

	private void ModifyProjectileSpeed(Controller a_controller, ref float a_projectileSpeed)
	{
		// Same argument order as the move-speed modifier: the Controller's Targetable first,
		// base.Source second.
		Targetable component = a_controller.GetComponent<Targetable>();
		base.Modify(component, base.Source, ref a_projectileSpeed);
	}
}
