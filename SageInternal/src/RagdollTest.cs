/*
 * On start, applies the m_pose clip once at full weight to pose the rig, then disables the clip
 * and the Animation component.
 */
using UnityEngine;

public class RagdollTest : MonoBehaviour
{
    [SerializeField]
    private AnimationClip m_pose;

    private void Start()
    {
        AnimationState state = animation[m_pose.name];
        state.enabled = true;
        state.weight = 1.0f;
        animation.Sample();
        state.enabled = false;
        state.weight = 0.0f;
        animation.enabled = false;
    }
}
