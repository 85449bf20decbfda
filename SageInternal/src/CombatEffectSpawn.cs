/*
 * Creates an AI prefab beside the target, puts it on the Source's team and posts a spawn stimulus
 * to its Actor.
 */
using UnityEngine;

public class CombatEffectSpawn : CombatEffect
{
  [SerializeField]
  private AIController m_aiPrefab;

  protected override void Apply(CombatEffect.ApplyContext a_context)
  {
    // Without a Targetable, the target point and the identity rotation are used.
    Vector3 targetPosition = a_context.Target.Position;
    Quaternion targetRotation = Quaternion.identity;
    if (a_context.Target.Targetable != null)
    {
      targetPosition = a_context.Target.Targetable.transform.position;
      targetRotation = a_context.Target.Targetable.transform.rotation;
    }
    Vector3 spawnPosition = targetPosition;
    // Tries one unit to the left, right, back and front in the target's rotation frame and takes
    // the first step whose NavMesh raycast, using the prefab agent's walkable mask, hits nothing;
    // if all four hit, the creature spawns at the target position.
    foreach (Vector3 direction in new Vector3[4]
    {
      new Vector3(-1f, 0.0f, 0.0f),
      new Vector3(1f, 0.0f, 0.0f),
      new Vector3(0.0f, 0.0f, -1f),
      new Vector3(0.0f, 0.0f, 1f)
    })
    {
      Vector3 stepPosition = targetPosition + targetRotation * direction;
      NavMeshHit hit;
      if (!NavMesh.Raycast(targetPosition, stepPosition, out hit, this.m_aiPrefab.GetComponent<NavMeshAgent>().walkableMask))
      {
        spawnPosition = stepPosition;
        break;
      }
    }
    AIController aiController = Object.Instantiate(this.m_aiPrefab, spawnPosition, targetRotation) as AIController;
    Actor actor = aiController.GetComponent<Actor>();
    if (actor != null)
      actor.PostStimulus(new StimulusSpawn(null));
    Targetable targetable = aiController.GetComponent<Targetable>();
    if (targetable == null)
      return;
    // Sets both the current and the initial team to the Source's team.
    targetable.Team = targetable.InitialTeam = this.Source.Team;
  }

  public override string ToString()
  {
    return "Spawns a creature at the target";
  }
}
