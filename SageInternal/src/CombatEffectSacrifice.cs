/*
 * Damages the effect's own Source by a fraction of its maximum health, with this effect's
 * Container as the damage container.
 */
using UnityEngine;

public class CombatEffectSacrifice : CombatEffect
{
  [SerializeField]
  private float m_ratio;

  protected override void Apply(CombatEffect.ApplyContext a_context)
  {
    Destroyable destroyable = this.Source.GetComponent<Destroyable>();
    if (destroyable == null)
      return;
    // Example: m_ratio 0.25 with a maximum health of 200 deals 50 damage; an amount of zero skips
    // the damage entirely.
    float amount = this.m_ratio * destroyable.CalculateMaxHealth();
    if (amount == 0.0f)
      return;
    Destroyable.Damage damage = new Destroyable.Damage();
    damage.Container = this.Container;
    damage.Amount = amount;
    destroyable.ApplyDamage(damage);
  }

  public override string ToString()
  {
    return "Deals " + this.m_ratio * 100f + "% of max health as damage to self";
  }
}
