/*
 * Forwards an actor's evaluation and its stimulus flag to the active action tree, which Start sets
 * to the serialized default. With no tree active, Evaluate does nothing.
 */
using UnityEngine;

public class BehaviourTree : MonoBehaviour
{
    [SerializeField]
    private ActionTree m_defaultActionTree;

    private ActionTree m_activeActionTree;

    private void Start()
    {
        m_activeActionTree = m_defaultActionTree;
    }

    public void Evaluate(bool a_stimulus)
    {
        if (m_activeActionTree != null)
        {
            m_activeActionTree.Evaluate(a_stimulus);
        }
    }
}
