/// <summary>
/// Removes the Modifier found by searching upward from this object's parent each time it is
/// applied, whatever the target.
/// </summary>
public class CombatEffectRemoveModifier : CombatEffect
{
  protected override void Apply(CombatEffect.ApplyContext a_context)
  {
    ObjectUtils.GetParent<Modifier>(this.transform.parent).Remove();
  }

  public override string ToString()
  {
    return "Removes the modifier that this effect belongs to";
  }
}
