/*
 * Records the objects spawned by one Effect on one model, together with a reference count that
 * starts at 1 and is raised and lowered by Effect.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EffectInstance
{
    private List<Transform> m_instances = new List<Transform>();

    private int m_referenceCount = 1;

    public Effect SourceEffect { get; set; }

    public bool IsEmpty
    {
        get { return m_instances.Count == 0; }
    }

    public bool CanRemove
    {
        get { return m_referenceCount == 0; }
    }

    public void AddReference()
    {
        ++m_referenceCount;
    }

    public void RemoveReference()
    {
        --m_referenceCount;
    }

    public void Add(Transform a_instance)
    {
        m_instances.Add(a_instance);
    }

    /// <summary>
    /// Stops each recorded object through EffectUtils, logs any that were already destroyed, and
    /// then forgets them all; the reference count is not changed.
    /// </summary>
    public void RemoveAll()
    {
        foreach (var instance in m_instances)
        {
            if (instance != null)
            {
                EffectUtils.Stop(instance);
            }
            else
            {
                Debug.LogWarning("Instance of " + SourceEffect + " has already been destroyed. Misconfiguration?");
            }
        }
        m_instances.Clear();
    }
}
