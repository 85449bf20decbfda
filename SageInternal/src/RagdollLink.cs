/*
 * Links a sub-hierarchy into a ragdoll and blends it back into place afterwards. SwitchToRagdoll
 * joins this object to a parent rigidbody with a FixedJoint, turns physics on, and may start a
 * coroutine that ramps the joint's break limits down to zero. Reanimation runs in a fixed order.
 * PrepareForReanimate records the current world pose, and BeginReanimate turns physics off, snaps
 * to the local origin and records the target world pose. ProcessReanimate then blends between the
 * two poses. CompleteReanimate removes the joint and leaves physics off, while CancelReanimate
 * turns physics back on and restarts the weakening.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class RagdollLink : MonoBehaviour
{
    [SerializeField]
    private float m_jointBreakForce;
    [SerializeField]
    private float m_jointBreakTorque;

    [SerializeField]
    private float m_jointWeakenDuration = 1.0f;

    private Collider[] m_colliders;

    private Joint m_joint;

    private Vector3 m_reanimateFromPosition;
    private Quaternion m_reanimateFromRotation;

    private Vector3 m_reanimateToPosition;
    private Quaternion m_reanimateToRotation;

    private void Start()
    {
        // The colliders are cached once, so Start must run before SwitchToRagdoll. Colliders added
        // later are never toggled.
        m_colliders = GetComponentsInChildren<Collider>();
    }

    public void SwitchToRagdoll()
    {
        Transform modelParent = transform.parent;
        Rigidbody modelParentRigidbody = modelParent.GetParent<Rigidbody>();

        m_joint = gameObject.AddComponent<FixedJoint>();
        m_joint.connectedBody = modelParentRigidbody;
        m_joint.breakForce = m_jointBreakForce;
        m_joint.breakTorque = m_jointBreakTorque;

        // A break limit of infinity means the joint never breaks. Weakening starts only when at
        // least one limit is finite.
        if (m_jointBreakForce != float.PositiveInfinity || m_jointBreakTorque != float.PositiveInfinity)
        {
            StartCoroutine(WeakenJoint());
        }

        rigidbody.isKinematic = false;
        rigidbody.interpolation = RigidbodyInterpolation.Interpolate;

        foreach (Collider collider in m_colliders)
        {
            collider.enabled = true;
        }
    }

    public void PrepareForReanimate()
    {
        Transform trans = transform;

        m_reanimateFromPosition = trans.position;
        m_reanimateFromRotation = trans.rotation;
    }

    public void BeginReanimate()
    {
        // Stops WeakenJoint so the joint limits stop changing while the object is being posed.
        StopAllCoroutines();

        EnableRagdollComponents(false);

        Transform trans = transform;

        // The target is the object's rest position relative to its parent. Its world values are
        // taken after this snap, and ProcessReanimate moves the object back to the recorded start
        // pose on its first call.
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;

        m_reanimateToPosition = trans.position;
        m_reanimateToRotation = trans.rotation;
    }

    public void ProcessReanimate(float a_progress)
    {
        // A progress of 0 gives the pose recorded before reanimation and 1 gives the rest pose.
        // Unity clamps values outside [0,1] in both interpolations.
        transform.position = Vector3.Lerp(m_reanimateFromPosition, m_reanimateToPosition, a_progress);
        transform.rotation = Quaternion.Slerp(m_reanimateFromRotation, m_reanimateToRotation, a_progress);
    }

    public void CompleteReanimate()
    {
        ClearRagdollComponents();
    }

    public void CancelReanimate()
    {
        EnableRagdollComponents(true);

        if (m_joint && m_jointBreakForce != float.PositiveInfinity || m_jointBreakTorque != float.PositiveInfinity)
        {
            StartCoroutine(WeakenJoint());
        }
    }

    private void EnableRagdollComponents(bool a_enable)
    {
        rigidbody.isKinematic = !a_enable;
        rigidbody.interpolation = a_enable ? RigidbodyInterpolation.Interpolate : RigidbodyInterpolation.None;
        foreach (Collider collider in m_colliders)
        {
            collider.enabled = a_enable;
        }
    }

    private void ClearRagdollComponents()
    {
        if (m_joint)
        {
            // Removes the joint at once rather than at the end of the frame.
            DestroyImmediate(m_joint);
        }
        m_joint = null;

        rigidbody.isKinematic = true;
        rigidbody.interpolation = RigidbodyInterpolation.None;
        foreach (Collider collider in m_colliders)
        {
            collider.enabled = false;
        }
    }

    private IEnumerator WeakenJoint()
    {
        float time = Time.time;
        // The break limits fall linearly from their configured values to zero over
        // m_jointWeakenDuration. For example, with a breakForce of 100 and a duration of 1 s, the
        // limit is 75 after 0.25 s. The loop stops early if the joint is gone, for example once it
        // has broken.
        while (m_joint && Time.time - time < m_jointWeakenDuration)
        {
            float t = (Time.time - time) / m_jointWeakenDuration;
            m_joint.breakForce = (1.0f - t) * m_jointBreakForce;
            m_joint.breakTorque = (1.0f - t) * m_jointBreakTorque;
            yield return null;
        }
        if (m_joint)
        {
            // Zero limits let the joint break under any load once the ramp ends.
            m_joint.breakForce = 0.0f;
            m_joint.breakTorque = 0.0f;
        }
    }
}
