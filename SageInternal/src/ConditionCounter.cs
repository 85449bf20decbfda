/*
 * Checks the context actor's active hit stimulus. The hit's angle relative to the actor must fall
 * in [m_angle.x, m_angle.y), and the hit effect's container must be an IActionParry with a parry
 * time set and countering allowed.
 */
using UnityEngine;

public class ConditionCounter : Condition
{
    [SerializeField]
    private BehaviourUtils.Context m_context;
    [SerializeField]
    private Vector2 m_angle;

    protected override bool Check()
    {
        GameObject obj = BehaviourUtils.GetContext(this, m_context);
        if (obj == null)
        {
            return false;
        }

        Actor actor = obj.GetComponent<Actor>();
        if (actor == null)
        {
            return false;
        }

        // ActiveStimulus is set only while Actor.ProcessStimuli is iterating, so outside stimulus
        // evaluation this guard fails.
        StimulusHit hitStimulus = actor.ActiveStimulus as StimulusHit;
        if (hitStimulus == null)
        {
            return false;
        }

        float angle = hitStimulus.CalculateAngle(actor.transform);
        // The upper bound is exclusive, so with m_angle (-45, 45) an angle of 45 fails.
        if ((angle < m_angle.x) || (angle >= m_angle.y))
        {
            return false;
        }

        IActionParry actionParry = hitStimulus.Effect.Container as IActionParry;
        if (actionParry == null)
        {
            return false;
        }

        if (!actionParry.ParryTime.HasValue || !actionParry.CanCounter)
        {
            return false;
        }

        throw new System.NotSupportedException();
    }
}
