/// <summary>
/// Changes the duration of the timed buff set in m_effect rather than anything on the target.
/// Subscribe and Unsubscribe ignore their argument and add or remove a handler on that buff's
/// ModifyDuration event.
/// </summary>
public class CombatEffectModifierBuffTimedDuration : CombatEffectModifier
{
  [UnityEngine.SerializeField]
  private CombatEffectBuffTimed m_effect;

  protected override string Name
  {
    get
    {
      return "Buff Timed Duration";
    }
  }

  protected override void Subscribe(Targetable a_target)
  {
    this.m_effect.ModifyDuration += new CombatEffectBuffTimed.ModifyDurationDelegate(this.ModifyDuration);
  }

  protected override void Unsubscribe(Targetable a_target)
  {
    this.m_effect.ModifyDuration -= new CombatEffectBuffTimed.ModifyDurationDelegate(this.ModifyDuration);
  }

  private void ModifyDuration(Targetable a_target, ref float a_duration)
  {
    // Uses the buff's own container for the filters and the observers.
    this.Modify(this.m_effect.Container, a_target, ref a_duration);
  }
}
