using UnityEngine;

public class CombatEffectSpawn : CombatEffect
{
  [SerializeField]
  private AIController m_aiPrefab;

  protected override void Apply(CombatEffect.ApplyContext a_context)
  {
    Vector3 a = a_context.Target.Position;
    Quaternion quaternion = Quaternion.identity;
    if ((Object) a_context.Target.Targetable != (Object) null)
    {
      a = a_context.Target.Targetable.transform.position;
      quaternion = a_context.Target.Targetable.transform.rotation;
    }
    Vector3 b = a;
    // Tries left, right, back, then front relative to the target's facing and takes the first
    // one-unit step with no navmesh obstruction.
    foreach (Vector3 a_direction in new Vector3[4]
    {
      new Vector3(-1f, 0.0f, 0.0f),
      new Vector3(1f, 0.0f, 0.0f),
      new Vector3(0.0f, 0.0f, -1f),
      new Vector3(0.0f, 0.0f, 1f)
    })
    {
      Vector3 vector3 = a + quaternion * a_direction;
      NavMeshHit hit;
      // If every direction is blocked, the creature spawns at the target point itself.
      if (!NavMesh.Raycast(a, vector3, out hit, this.m_aiPrefab.GetComponent<NavMeshAgent>().walkableMask))
      {
        b = vector3;
        break;
      }
    }
    AIController aiController = Object.Instantiate((Object) this.m_aiPrefab, b, quaternion) as AIController;
    Actor component1 = aiController.GetComponent<Actor>();
    if ((Object) component1 != (Object) null)
      component1.PostStimulus((Stimulus) new StimulusSpawn((Transform) null));
    Targetable component2 = aiController.GetComponent<Targetable>();
    if (!((Object) component2 != (Object) null))
      return;
    // The spawned creature joins the source's team, both current and initial.
    component2.Team = component2.InitialTeam = this.Source.Team;
  }

  public override string ToString()
  {
    return "Spawns a creature at the target";
  }
}
