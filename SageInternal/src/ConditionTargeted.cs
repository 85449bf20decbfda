using UnityEngine;

public class ConditionTargeted : Condition
{
    [SerializeField]
    private BehaviourUtils.Context m_context;

    /// <summary>
    /// With the default, the check asks whether the context's own target is targeting the context
    /// back.
    /// </summary>
    [SerializeField]
    private BehaviourUtils.Context m_contextsContext = BehaviourUtils.Context.Target;

    // Returns true if the specified NodeContext is targeted by its target
    protected override bool Check()
    {
        // Obtain context, if none then exit as we can't do anything
        GameObject targetedNodeContextsGameObject = BehaviourUtils.GetContext(this, m_context);
        if (targetedNodeContextsGameObject == null)
        {
            return false;
        }

        // Get the Context that the context specifies (m_contextsContext), if none then exit
        GameObject contextsGameObject = BehaviourUtils.GetContext(targetedNodeContextsGameObject, m_contextsContext);
        if (contextsGameObject == null)
        {
            return false;
        }

        // Try to get the targetable we want to look for as a target
        Targetable targetedNodeTargetable = targetedNodeContextsGameObject.GetComponent<Targetable>();
        if (targetedNodeTargetable == null)
        {
            return false;
        }

        // Try to get the Actor from the context's context
        Actor contextsActor = contextsGameObject.GetComponent<Actor>();
        if (contextsActor == null)
        {
            return false;
        }

        // Try to get the running IActionTarget
        IActionTarget contextsActorActionTarget = contextsActor.GetRunningAction(typeof(IActionTarget)) as IActionTarget;
        if (contextsActorActionTarget == null)
        {
            return false;
        }

        // Reference comparison against the context's Targetable component.
        return contextsActorActionTarget.Target == targetedNodeTargetable;
    }
}
