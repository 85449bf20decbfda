/// <summary>
/// Changes the incoming block break value of a target while applied, through its Controller's
/// ModifyBlockBreakIn event; when there is no Controller, Subscribe and Unsubscribe do nothing.
/// </summary>
public class CombatEffectModifierBlockBreakIn : CombatEffectModifier
{
  protected override string Name
  {
    get
    {
      return "Block Break In";
    }
  }

  protected override void Subscribe(Targetable a_target)
  {
    Controller component = a_target.GetComponent<Controller>();
    if (!((UnityEngine.Object) component != (UnityEngine.Object) null))
      return;
    component.ModifyBlockBreakIn += new Controller.ModifyBlockBreakDelegate(this.ModifyBlockBreak);
  }

  protected override void Unsubscribe(Targetable a_target)
  {
    Controller component = a_target.GetComponent<Controller>();
    if (!((UnityEngine.Object) component != (UnityEngine.Object) null))
      return;
    component.ModifyBlockBreakIn -= new Controller.ModifyBlockBreakDelegate(this.ModifyBlockBreak);
  }

  private void ModifyBlockBreak(ICombatEffectContainer a_container, Targetable a_target, ref float a_blockBreak)
  {
    // Passes the event's container and target to the container overload of Modify, so the filters
    // see the acting container and the registered observers are notified.
    this.Modify(a_container, a_target, ref a_blockBreak);
  }
}
