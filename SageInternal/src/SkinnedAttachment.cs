/*
 * Rebinds this skinned mesh to another skeleton by finding its root bone and each listed bone by
 * name under a given root.
 */
using UnityEngine;

[RequireComponent(typeof(SkinnedMeshRenderer))]
public class SkinnedAttachment : MonoBehaviour
{
	[SerializeField]
	private string m_rootName;

	[SerializeField]
	private string[] m_boneNames;

	private SkinnedMeshRenderer m_skinnedAttach;

	private static Transform FindBone(Transform root, string boneName)
    {
		Transform result = ObjectUtils.FindChild(root, boneName);

		return result;
    }

	public void RemapBones(Transform root)
	{
		SkinnedMeshRenderer skinnedAttach = GetComponent<SkinnedMeshRenderer>();
        skinnedAttach.rootBone = FindBone(root, m_rootName);
        // Entry order must follow m_boneNames, because a skinned mesh's bone weights index into
        // the bones array by position.
        Transform[] mappedBones = new Transform[m_boneNames.Length];
		for(int b = 0; b < m_boneNames.Length; ++b)
		{
            mappedBones[b] = FindBone(root, m_boneNames[b]);
		}
		skinnedAttach.bones = mappedBones;
	}
}
