/*
 * Rebinds this object's skinned mesh to the skeleton of m_copyFrom. Copy looks up each current
 * bone by name under the source's root bone, keeping the array order, and then takes the source's
 * local bounds and root bone.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(SkinnedMeshRenderer))]
public class SkinnedMeshCopy : MonoBehaviour
{
	[SerializeField]
	private SkinnedMeshRenderer m_copyFrom;

	private SkinnedMeshRenderer CopyFrom
	{
		get { return m_copyFrom; }
	}

	private SkinnedMeshRenderer CopyTo
	{
		get { return GetComponent<SkinnedMeshRenderer>(); }
	}

	public void Copy()
	{
		SkinnedMeshRenderer copyFrom = CopyFrom;
		SkinnedMeshRenderer copyTo = CopyTo;

		List<Transform> boneTransforms = new List<Transform>();
		for (int i = 0; i < copyTo.bones.Length; ++i)
		{
			string boneName = copyTo.bones[i].name;
			Transform boneTransform = ObjectUtils.FindChild(copyFrom.rootBone, boneName);
			boneTransforms.Add(boneTransform);
		}

		copyTo.bones = boneTransforms.ToArray();
		copyTo.localBounds = copyFrom.localBounds;
		copyTo.rootBone = copyFrom.rootBone;

	}
}
