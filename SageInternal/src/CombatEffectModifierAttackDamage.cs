/// <summary>
/// Changes the attack damage of a target while applied: Subscribe adds a handler to the target
/// Controller's ModifyAttackDamage event and Unsubscribe removes it, and both do nothing when there
/// is no Controller.
/// </summary>
public class CombatEffectModifierAttackDamage : CombatEffectModifier
{
  protected override string Name
  {
    get
    {
      return "Attack Damage";
    }
  }

  protected override void Subscribe(Targetable a_target)
  {
    Controller component = a_target.GetComponent<Controller>();
    if (!((UnityEngine.Object) component != (UnityEngine.Object) null))
      return;
    component.ModifyAttackDamage += new Controller.ModifyAttackDamageDelegate(this.ModifyAttackDamage);
  }

  protected override void Unsubscribe(Targetable a_target)
  {
    Controller component = a_target.GetComponent<Controller>();
    if (!((UnityEngine.Object) component != (UnityEngine.Object) null))
      return;
    component.ModifyAttackDamage -= new Controller.ModifyAttackDamageDelegate(this.ModifyAttackDamage);
  }

  private void ModifyAttackDamage(Controller a_controller, ref float a_attackDamage)
  {
    // Passes the attacking controller's Targetable as the source and this effect's Source as the
    // target to the filters and the CombatModifier; this Modify overload notifies no observers.
    this.Modify(a_controller.GetComponent<Targetable>(), this.Source, ref a_attackDamage);
  }
}
