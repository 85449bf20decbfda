using UnityEngine;

public class CombatEffectSacrifice : CombatEffect
{
  [SerializeField]
  private float m_ratio;

  protected override void Apply(CombatEffect.ApplyContext a_context)
  {
    Destroyable component = this.Source.GetComponent<Destroyable>();
    if (!((Object) component != (Object) null))
      return;
    // Damage scales with max health; e.g. ratio 0.25 on 200 max health deals 50 to the source
    // itself.
    float num = this.m_ratio * component.CalculateMaxHealth();
    // A zero amount skips the damage call entirely.
    if ((double) num == 0.0)
      return;
    Destroyable.Damage damage = new Destroyable.Damage();
    damage.Container = this.Container;
    damage.Amount = num;
    component.ApplyDamage(damage);
  }

  public override string ToString()
  {
    return "Deals " + (float) ((double) this.m_ratio * 100.0) + "% of max health as damage to self";
  }
}
