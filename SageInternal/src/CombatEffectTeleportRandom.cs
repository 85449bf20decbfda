/*
 * Teleports the target's Controller to a random navigation point of the current level that lies
 * within a distance range of either the target or the Source.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombatEffectTeleportRandom : CombatEffect
{
  /// <summary>
  /// Distance band passed to GetNavPointsInRange, centred on the entity chosen by
  /// m_relativeToEntity.
  /// </summary>
  [SerializeField]
  private Vector2 m_distanceRange;
  [SerializeField]
  private CombatEffectTeleportRandom.Entity m_relativeToEntity;

  private Vector3 GetEntityPosition(
    CombatEffectTeleportRandom.Entity a_entity,
    Targetable a_target)
  {
    // Any Entity value other than Target or Source throws NotSupportedException.
    switch (a_entity)
    {
      case CombatEffectTeleportRandom.Entity.Target:
        return a_target.transform.position;
      case CombatEffectTeleportRandom.Entity.Source:
        return this.Source.transform.position;
      default:
        throw new System.NotSupportedException();
    }
  }

  protected override void Apply(CombatEffect.ApplyContext a_context)
  {
    // Does nothing when there is no Targetable or no Controller, or when no navigation point is in
    // range.
    if ((Object) a_context.Target.Targetable == (Object) null)
      return;
    Vector3 entityPosition = this.GetEntityPosition(this.m_relativeToEntity, a_context.Target.Targetable);
    Controller component = a_context.Target.Targetable.GetComponent<Controller>();
    if ((Object) component == (Object) null)
      return;
    List<Vector3> navPointsInRange = LevelManager.Instance.CurrentLevel.GetNavPointsInRange(entityPosition, this.m_distanceRange);
    if (navPointsInRange.Count <= 0)
      return;
    // The integer Random.Range excludes its upper bound, so with 4 points the index is 0 to 3.
    int index = Random.Range(0, navPointsInRange.Count);
    Vector3 position = navPointsInRange[index];
    // Keeps the Controller's current rotation.
    component.Teleport(this.Container, position, ((Component) component).transform.rotation);
  }

  public override string ToString()
  {
    return "Randomly teleports the target";
  }

  public enum Entity
  {
    Target,
    Source
  }
}
