/// <summary>
/// Changes the incoming block angle of a target while applied, through its Controller's
/// ModifyBlockAngleIn event; when there is no Controller, Subscribe and Unsubscribe do nothing.
/// </summary>
public class CombatEffectModifierBlockAngleIn : CombatEffectModifier
{
  protected override string Name
  {
    get
    {
      return "Block Angle In";
    }
  }

  protected override void Subscribe(Targetable a_target)
  {
    Controller component = a_target.GetComponent<Controller>();
    if (!((UnityEngine.Object) component != (UnityEngine.Object) null))
      return;
    component.ModifyBlockAngleIn += new Controller.ModifyBlockAngleDelegate(this.ModifyBlockAngle);
  }

  protected override void Unsubscribe(Targetable a_target)
  {
    Controller component = a_target.GetComponent<Controller>();
    if (!((UnityEngine.Object) component != (UnityEngine.Object) null))
      return;
    component.ModifyBlockAngleIn -= new Controller.ModifyBlockAngleDelegate(this.ModifyBlockAngle);
  }

  private void ModifyBlockAngle(ICombatEffectContainer a_container, Targetable a_target, ref float a_blockAngle)
  {
    // Passes the event's container and target to the container overload of Modify, so the filters
    // see the acting container and the registered observers are notified.
    this.Modify(a_container, a_target, ref a_blockAngle);
  }
}
