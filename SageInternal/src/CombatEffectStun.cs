/*
 * Stuns the target's Controller. The starting duration can be adjusted first by the Source
 * Controller's ModifyStunDurationOut and then by the target's ModifyStunDurationIn.
 */
using UnityEngine;

public class CombatEffectStun : CombatEffect
{
  [SerializeField]
  private float m_duration = 2f;

  protected override void Apply(CombatEffect.ApplyContext a_context)
  {
    if (a_context.Target.Targetable == null)
      return;
    Controller targetController = a_context.Target.Targetable.GetComponent<Controller>();
    if (targetController == null)
      return;
    float duration = this.m_duration;
    ICombatEffectContainer container = this.Container;
    Targetable source = container.Source;
    Controller sourceController = source.GetComponent<Controller>();
    // The outgoing handler runs first, so the incoming handler receives the value the source has
    // already changed.
    if (sourceController != null)
      sourceController.ModifyStunDurationOut?.Invoke(container, a_context.Target.Targetable, ref duration);
    targetController.ModifyStunDurationIn?.Invoke(container, a_context.Target.Targetable, ref duration);
    targetController.Stun(this.Container, duration);
  }

  public override string ToString()
  {
    return "Stuns the target";
  }
}
