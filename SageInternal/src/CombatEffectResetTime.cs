/*
 * Resets the time on the CombatModifierTime set in m_modifier each time it is applied, ignoring
 * the apply context.
 */
using UnityEngine;

public class CombatEffectResetTime : CombatEffect
{
  [SerializeField]
  private CombatModifierTime m_modifier;

  protected override void Apply(CombatEffect.ApplyContext a_context)
  {
    this.m_modifier.ResetTime();
  }

  public override string ToString()
  {
    return "Resets the time on a time modifier";
  }
}
