/*
 * Base behaviour for spawned effect objects. For PositionOnly or RotationOnly attachments it
 * reimposes the pose captured by Init, and it destroys the hierarchy once IsDone holds. Only the
 * topmost controller (no parent, or a parent without an EffectController) checks IsDone and
 * destroys. The base IsDone is true when every direct child controller is done, and subclasses AND
 * their own condition with it.
 */
using UnityEngine;

public class EffectController : MonoBehaviour
{
    private Effect.Attachment m_attachment;
    private Quaternion m_initialRotation;
    private Vector3 m_initialPosition;

    protected virtual bool IsDone
    {
        get
        {
            // Only direct children are inspected; deeper levels are covered because each child's
            // IsDone checks its own children.
            foreach (Transform childTransform in transform)
            {
                var childController = childTransform.GetComponent<EffectController>();
                if (childController != null && !childController.IsDone)
                {
                    return false;
                }
            }
            return true;
        }
    }

    private void Update()
    {
        switch (m_attachment)
        {
            default:
                break;

            case Effect.Attachment.PositionOnly:
                transform.rotation = m_initialRotation;
                break;

            case Effect.Attachment.RotationOnly:
                transform.position = m_initialPosition;
                break;
        }

        if (transform.parent == null ||
            transform.parent.GetComponent<EffectController>() == null)
        {
            if (IsDone)
            {
                Destroy(gameObject);
            }
        }
    }

    public void Init(Effect.Attachment a_attachment)
    {
        m_attachment = a_attachment;
        m_initialRotation = transform.rotation;
        m_initialPosition = transform.position;
    }
}
