/// <summary>
/// Changes the attack speed of a target while applied: Subscribe adds a handler to the target
/// Controller's ModifyAttackSpeed event and Unsubscribe removes it, and both do nothing when there
/// is no Controller.
/// </summary>
public class CombatEffectModifierAttackSpeed : CombatEffectModifier
{
  protected override string Name
  {
    get
    {
      return "Attack Speed";
    }
  }

  protected override void Subscribe(Targetable a_target)
  {
    Controller component = a_target.GetComponent<Controller>();
    if (!((UnityEngine.Object) component != (UnityEngine.Object) null))
      return;
    component.ModifyAttackSpeed += new Controller.ModifyAttackSpeedDelegate(this.ModifyAttackSpeed);
  }

  protected override void Unsubscribe(Targetable a_target)
  {
    Controller component = a_target.GetComponent<Controller>();
    if (!((UnityEngine.Object) component != (UnityEngine.Object) null))
      return;
    component.ModifyAttackSpeed -= new Controller.ModifyAttackSpeedDelegate(this.ModifyAttackSpeed);
  }

  private void ModifyAttackSpeed(Controller a_controller, ref float a_attackSpeed)
  {
    // Passes the controller's Targetable as the source and this effect's Source as the target to
    // the filters and the CombatModifier; this Modify overload notifies no observers.
    this.Modify(a_controller.GetComponent<Targetable>(), this.Source, ref a_attackSpeed);
  }
}
