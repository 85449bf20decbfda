using UnityEngine;

public class CombatEffectReanimate : CombatEffect
{
  [SerializeField]
  private float[] m_reanimateChance;
  [SerializeField]
  private float m_delay;
  public static int DisableReanimate;

  /// <summary>
  /// Only targets that have a Destroyable and pass the chance roll are reanimated, after a delay
  /// the AIController may adjust.
  /// </summary>
  protected override void Apply(CombatEffect.ApplyContext a_context)
  {
    Targetable targetable = a_context.Target.Targetable;
    if ((Object) targetable == (Object) null)
      return;
    Destroyable component = targetable.GetComponent<Destroyable>();
    if ((Object) component == (Object) null || !this.TestChance(targetable))
      return;
    float a_delay = this.m_delay;
    AIController component1 = targetable.GetComponent<AIController>();
    if ((Object) component1 != (Object) null)
      component1.ModifyReanimateDelay?.Invoke(this.Container, targetable, ref a_delay);
    component.Reanimate(a_delay);
  }

  private bool TestChance(Targetable a_target)
  {
    // Any positive DisableReanimate count blocks all reanimation.
    if (CombatEffectReanimate.DisableReanimate > 0)
      return false;
    int num = 0;
    Actor component = a_target.GetComponent<Actor>();
    if ((Object) component != (Object) null)
      num = component.BehaviourLevel;
    // The chance array is indexed by the actor's behaviour level, or 0 without an Actor, so it
    // needs an entry for every level used.
    float a_chance = this.m_reanimateChance[num];
    AIController component1 = a_target.GetComponent<AIController>();
    if ((Object) component1 != (Object) null)
      component1.ModifyReanimateChance?.Invoke(this.Container, a_target, ref a_chance);
    // A chance of 1 or more always succeeds without consuming a random value.
    return (double) a_chance >= 1.0 || (double) a_chance > (double) Random.value;
  }

  public override string ToString()
  {
    return "Reanimates dead target";
  }
}
