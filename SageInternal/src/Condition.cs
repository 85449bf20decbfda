/*
 * Base for behaviour-tree conditions. Subclasses implement Check, and callers use DoCheck, which
 * also stores the result in LastResult. Start looks up the owner from the parent transform, so any
 * override of Start must call base.Start.
 */
using UnityEngine;

[RequireComponent(typeof(ConditionRef))]
public abstract class Condition : MonoBehaviour
{
    // Pointers

    private IConditionOwner m_owner;

    // State

    private bool m_lastResult;

    public IConditionOwner Owner
    {
        get { return m_owner; }
    }

    public bool LastResult
    {
        get { return m_lastResult; }
    }

    protected abstract bool Check();

    protected virtual void Start()
    {
        m_owner = ObjectUtils.GetParent<IConditionOwner>(transform.parent);
    }

    public bool DoCheck()
    {
        return (m_lastResult = Check());
    }
}
