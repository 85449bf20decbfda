using UnityEngine;

public class CombatEffectStun : CombatEffect
{
  [SerializeField]
  private float m_duration = 2f;

  protected override void Apply(CombatEffect.ApplyContext a_context)
  {
    if ((Object) a_context.Target.Targetable == (Object) null)
      return;
    Controller component = a_context.Target.Targetable.GetComponent<Controller>();
    if ((Object) component == (Object) null)
      return;
    // The source's outgoing modifiers run first, then the target's incoming ones, so both shape
    // the final duration in that order.
    float a_value = this.m_duration;
    ICombatEffectContainer container = this.Container;
    Targetable source = container.Source;
    Controller component1 = source.GetComponent<Controller>();
    if ((Object) component1 != (Object) null)
      component1.ModifyStunDurationOut?.Invoke(container, a_context.Target.Targetable, ref a_value);
    component.ModifyStunDurationIn?.Invoke(container, a_context.Target.Targetable, ref a_value);
    component.Stun(this.Container, a_value);
  }

  public override string ToString()
  {
    return "Stuns the target";
  }
}
