/*
 * Triggers the named effect on the player camera's effect set, using the camera's model.
 */
using UnityEngine;

public class CombatEffectShake : CombatEffect
{
  [SerializeField]
  private string m_shakeEffect;
  [SerializeField]
  private bool m_applyWithoutTarget;

  protected override void Apply(CombatEffect.ApplyContext a_context)
  {
    // Unless m_applyWithoutTarget is set, an apply that hits only a point with no Targetable does
    // nothing.
    if (!this.m_applyWithoutTarget && (Object) a_context.Target.Targetable == (Object) null)
      return;
    PlayerCamera instance = PlayerCamera.Instance;
    instance.EffectSet.Trigger(this.m_shakeEffect, instance.Model);
  }

  public override string ToString()
  {
    return "Shakes the camera";
  }
}
