/*
 * Brings a dead target back after a delay, with a chance that depends on the target Actor's
 * behaviour level. Apply needs a Targetable that has a Destroyable. It then rolls TestChance, lets
 * the target's AIController adjust the delay, and calls Reanimate.
 */
using UnityEngine;

public class CombatEffectReanimate : CombatEffect
{
  [SerializeField]
  private float[] m_reanimateChance;
  [SerializeField]
  private float m_delay;
  /// <summary>
  /// Any value above zero makes TestChance fail, which turns reanimation off for every instance.
  /// </summary>
  public static int DisableReanimate;

  protected override void Apply(CombatEffect.ApplyContext a_context)
  {
    Targetable targetable = a_context.Target.Targetable;
    if (targetable == null)
      return;
    Destroyable destroyable = targetable.GetComponent<Destroyable>();
    if (destroyable == null || !this.TestChance(targetable))
      return;
    float delay = this.m_delay;
    AIController aiController = targetable.GetComponent<AIController>();
    if (aiController != null)
      aiController.ModifyReanimateDelay?.Invoke(this.Container, targetable, ref delay);
    destroyable.Reanimate(delay);
  }

  private bool TestChance(Targetable a_target)
  {
    if (CombatEffectReanimate.DisableReanimate > 0)
      return false;
    int behaviourLevel = 0;
    Actor actor = a_target.GetComponent<Actor>();
    if (actor != null)
      behaviourLevel = actor.BehaviourLevel;
    // The chance array is indexed by BehaviourLevel, and index 0 is used when there is no Actor.
    float chance = this.m_reanimateChance[behaviourLevel];
    AIController aiController = a_target.GetComponent<AIController>();
    if (aiController != null)
      aiController.ModifyReanimateChance?.Invoke(this.Container, a_target, ref chance);
    // A chance of 1 or more always passes even if Random.value returns exactly 1; a chance of 0.3
    // passes only when Random.value is below 0.3.
    return chance >= 1f || chance > Random.value;
  }

  public override string ToString()
  {
    return "Reanimates dead target";
  }
}
