/*
 * Hooks a value-changing event on a target while this effect is applied, and adjusts the value in
 * place when that event fires. Apply calls the subclass's Subscribe with the target's Targetable,
 * and Revert calls Unsubscribe, so every Apply needs a matching Revert to detach the handler. A
 * subclass handler calls one of the Modify overloads. Modify checks each child CombatFilter,
 * optionally shows the card, then applies the CombatModifier on this same object to the value.
 * Only the container overload also notifies the registered observers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Modifies certain values on modifiable actors.
/// </summary>
public abstract class CombatEffectModifier : CombatEffect
{
  /// <summary>
  /// Holds every handler registered for one Targetable; AddObserver keeps at most one entry per
  /// Targetable.
  /// </summary>
  public class Observer
  {
    public Targetable Targetable;
    public CombatEffectModifier.ModifyEventDelegate OnModifyEvent;
  }

  [SerializeField]
  private Transform m_filters = null;
  [SerializeField]
  private bool m_ignoreShowCard;

  protected abstract string Name { get; }

  protected abstract void Subscribe(Targetable a_target);

  protected abstract void Unsubscribe(Targetable a_target);

  /// <summary>
  /// Entries are only added here; RemoveObserver detaches a handler but leaves the entry in place,
  /// so its event can become null.
  /// </summary>
  private List<CombatEffectModifier.Observer> m_observers = new List<CombatEffectModifier.Observer>();

  /// <summary>
  /// Looked up with GetComponent on each access, so the CombatModifier must sit on the same
  /// GameObject.
  /// </summary>
  private CombatModifier Modifier
  {
    get
    {
      return this.GetComponent<CombatModifier>();
    }
  }

  private IEnumerable<CombatFilter> Filters
  {
    get
    {
      return ObjectUtils.GetChildren<CombatFilter>(this.m_filters != null ? this.m_filters : this.transform);
    }
  }

  public void AddObserver(Targetable a_targetable, CombatEffectModifier.ModifyEventDelegate a_onModifyEvent)
  {
    // Reuses the entry for the same Targetable so that further handlers pile onto one multicast
    // delegate.
    CombatEffectModifier.Observer observer = this.m_observers.FirstOrDefault<CombatEffectModifier.Observer>(o => o.Targetable == a_targetable);
    if (observer == null)
    {
      observer = new CombatEffectModifier.Observer();
      observer.Targetable = a_targetable;
      this.m_observers.Add(observer);
    }
    observer.OnModifyEvent += a_onModifyEvent;
  }

  public void RemoveObserver(Targetable a_targetable, CombatEffectModifier.ModifyEventDelegate a_onModifyEvent)
  {
    CombatEffectModifier.Observer observer = this.m_observers.FirstOrDefault<CombatEffectModifier.Observer>(o => o.Targetable == a_targetable);
    if (observer == null)
      return;
    observer.OnModifyEvent -= a_onModifyEvent;
  }

  protected override void Apply(CombatEffect.ApplyContext a_context)
  {
    this.Subscribe(a_context.Target.Targetable);
  }

  protected override void Revert(CombatEffect.RevertContext a_context)
  {
    this.Unsubscribe(a_context.Target.Targetable);
  }

  /// <summary>
  /// Takes the value by reference from a subclass handler; if any filter rejects, the value is left
  /// as it was and no card is shown or observer called.
  /// </summary>
  protected void Modify(ICombatEffectContainer a_container, Targetable a_target, ref float a_value)
  {
    if (!this.CheckFilters(a_container, a_target))
      return;
    if (!this.m_ignoreShowCard)
      Card.ShowCard(this.Container);
    CombatModifier.Modify(this.Modifier, a_container.Source, a_target, ref a_value);
    // Observers run after the value has changed, in the order they were added, and each gets its
    // own registered Targetable as the last argument.
    for (int index = 0; index < this.m_observers.Count; ++index)
    {
      CombatEffectModifier.Observer observer = this.m_observers[index];
      if (observer.OnModifyEvent != null)
        observer.OnModifyEvent(a_container, a_target, observer.Targetable);
    }
  }

  /// <summary>
  /// Same steps as the container overload, but it notifies no observers.
  /// </summary>
  protected void Modify(Targetable a_source, Targetable a_target, ref float a_value)
  {
    if (!this.CheckFilters(a_source, a_target))
      return;
    if (!this.m_ignoreShowCard)
      Card.ShowCard(this.Container);
    CombatModifier.Modify(this.Modifier, a_source, a_target, ref a_value);
  }

  /// <summary>
  /// Returns true when there are no filters and stops at the first one that fails; each ElementAt
  /// call walks the filters again.
  /// </summary>
  private bool CheckFilters(ICombatEffectContainer a_container, Targetable a_target)
  {
    IEnumerable<CombatFilter> filters = this.Filters;
    int count = filters.Count<CombatFilter>();
    for (int index = 0; index < count; ++index)
    {
      if (!filters.ElementAt<CombatFilter>(index).DoCheck(a_container, a_target))
        return false;
    }
    return true;
  }

  private bool CheckFilters(Targetable a_source, Targetable a_target)
  {
    IEnumerable<CombatFilter> filters = this.Filters;
    int count = filters.Count<CombatFilter>();
    for (int index = 0; index < count; ++index)
    {
      if (!filters.ElementAt<CombatFilter>(index).DoCheck(a_source, a_target))
        return false;
    }
    return true;
  }

  public override string ToString()
  {
    // For example, Name "Attack Speed" with two filters gives "Modifies Attack Speed by <modifier>
    // when <filter1>, <filter2>".
    return string.Format("Modifies {0} by {1} when {2}", this.Name, this.Modifier.ToString(), string.Join(", ", this.Filters.Select<CombatFilter, string>(f => f.ToString()).ToArray<string>()));
  }

  public delegate void ModifyEventDelegate(
    ICombatEffectContainer a_container,
    Targetable a_target,
    Targetable a_source);
}
