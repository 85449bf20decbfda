using UnityEngine;

public class ConditionTarget : Condition
{
    [SerializeField]
    private BehaviourUtils.Context m_context;

    // Returns true if the GameObject node context exists
    protected override bool Check()
    {
        // Only existence is tested; no component is required on the object.
        GameObject context = BehaviourUtils.GetContext(this, m_context);
        if (context == null)
            return false;

		return true;
    }
}
