/*
 * Spawns a prefab at a model's transform or at named attach nodes when the start event arrives,
 * and stops those spawns when the stop event arrives. Trigger checks both events in turn, so one
 * event name can start and then stop the effect. Spawned objects are tracked per model in an
 * EffectInstance, which is created only when a stop event exists. Without that record, spawns are
 * left to their EffectController to destroy themselves. Repeated starts either spawn again
 * (m_allowMultiple) or raise the instance's reference count, so each extra start needs a matching
 * stop.
 */
using UnityEngine;

public class Effect : MonoBehaviour, IEffect
{
    [SerializeField] private string m_startEvent;
    [SerializeField] private string m_stopEvent;
    [SerializeField] private Transform m_prefab;
    [SerializeField] private string[] m_nodes;
    [SerializeField] private bool m_allowMultiple;
    [SerializeField] private Attachment m_attachment = Attachment.PositionAndRotation;
    [SerializeField] private bool m_referenceCount = true;

    public enum Attachment
    {
        None,
        PositionOnly,
        RotationOnly,
        PositionAndRotation
    }

    public string StartEvent
    {
        get { return m_startEvent; }
    }

    public string StopEvent
    {
        get { return m_stopEvent; }
    }

    public void Trigger(string a_event, Model a_model)
    {
        if (m_startEvent == a_event)
        {
            StartEffect(a_model);
        }

        if (m_stopEvent == a_event)
        {
            StopEffect(a_model);
        }
    }

    private void StartEffect(Model a_model)
    {
        var effectInstance = a_model.GetEffectInstance(this);

        // A fresh spawn happens when nothing is recorded for this model or when multiples are
        // allowed; otherwise the existing record only gains a reference.
        if (m_allowMultiple || effectInstance == null)
        {
            // A record is only needed when a stop event can later remove the spawns; with no stop
            // event, effectInstance stays null and the spawns go untracked.
            if (effectInstance == null && !string.IsNullOrEmpty(m_stopEvent))
            {
                effectInstance = new EffectInstance();
                effectInstance.SourceEffect = this;
                a_model.Add(effectInstance);
            }

            // Node names that FindAttachNode does not resolve are skipped, so if none resolve,
            // nothing is spawned.
            if (m_nodes.Length > 0)
            {
                for (var i = 0; i < m_nodes.Length; ++i)
                {
                    var target = a_model.FindAttachNode(m_nodes[i]);
                    if (target != null)
                    {
                        StartEffect(effectInstance, a_model, target);
                    }
                }
            }
            else
            {
                var target = a_model.transform;
                if (target != null)
                {
                    StartEffect(effectInstance, a_model, target);
                }
            }

            // Removes the record when nothing was spawned into it, such as when no prefab is set
            // or no node was found, so a later start tries again instead of only adding a
            // reference.
            if (effectInstance != null &&
                effectInstance.IsEmpty)
            {
                a_model.Remove(effectInstance);
            }
        }
        else if (effectInstance != null &&
                 m_referenceCount)
        {
            // A record starts with a count of 1, so two starts without m_allowMultiple need two
            // stops before the objects are removed.
            effectInstance.AddReference();
        }
    }

    /// <summary>
    /// Instantiates the prefab under a_effectTransform, applies the attachment mode, initialises
    /// the controller, and records the instance when tracking is on.
    /// </summary>
    private void StartEffect(EffectInstance a_effectInstance, Model a_model, Transform a_effectTransform)
    {
        Transform instance = null;

        if (m_prefab != null)
        {
            // A missing or disabled EffectController is logged and pauses the editor, but the
            // instance is still created.
            if (m_prefab.GetComponent<EffectController>() == null ||
                !m_prefab.GetComponent<EffectController>().enabled)
            {
                Debug.LogError(this + ".StartEffect - " + m_prefab + " is missing an EffectController!", this);
                Debug.Break();
            }
            instance = ObjectUtils.Instantiate(m_prefab, a_effectTransform);
        }

        if (instance != null)
        {
            switch (m_attachment)
            {
                // Unparenting leaves the instance at its spawn pose in world space, so it no
                // longer follows the node.
                case Attachment.None:
                    instance.parent = null;
                    break;

                // The instance follows the node's position but takes the model's rotation, which
                // EffectController then holds fixed every frame.
                case Attachment.PositionOnly:
                    instance.rotation = a_model.transform.rotation;
                    break;

                // The instance follows the node's rotation but is placed at the model's position,
                // which EffectController then holds fixed every frame.
                case Attachment.RotationOnly:
                    instance.position = a_model.transform.position;
                    break;

                case Attachment.PositionAndRotation:
                    break;
            }

            // Init captures the pose after the adjustments above, and that is the pose Update
            // reimposes.
            var effectController = instance.GetComponent<EffectController>();
            if (effectController != null)
            {
                effectController.Init(m_attachment);
            }

            if (a_effectInstance != null)
            {
                a_effectInstance.Add(instance);
            }
        }
    }

    private void StopEffect(Model a_model)
    {
        var effectInstance = a_model.GetEffectInstance(this);
        if (effectInstance != null)
        {
            // The spawned objects are stopped and the record dropped only once the reference count
            // reaches zero.
            effectInstance.RemoveReference();

            if (effectInstance.CanRemove)
            {
                effectInstance.RemoveAll();
                a_model.Remove(effectInstance);
            }
        }
    }
}
