/*
 * Limits every animation state on this object's Animation component to a tracked set of mixing
 * transforms, seeded in Start with m_root and its active descendants. AddTransforms registers
 * transforms on every state and records them, while RemoveTransforms only removes transforms that
 * were recorded earlier.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationSetup : MonoBehaviour
{
	[SerializeField]
	private Transform m_root;

	private List<Transform> m_transforms = new List<Transform>();

	private List<Transform> m_workingTransforms = new List<Transform>();

	private void Start()
	{
		// GetComponentsInChildren includes m_root itself, so the root bone is mixed as well.
		Transform[] childTransforms = m_root.GetComponentsInChildren<Transform>();
		AddTransforms(childTransforms);
	}

	public void AddTransforms(Transform[] a_transforms)
	{
		foreach (AnimationState state in base.animation)
		{
			for (int i = 0; i < a_transforms.Length; i++)
			{
				state.AddMixingTransform(a_transforms[i]);
			}
		}
		m_transforms.AddRange(a_transforms);
	}

	public void RemoveTransforms(Transform[] a_transforms)
	{
		for (int i = 0; i < a_transforms.Length; i++)
		{
			Transform mixingTransform = a_transforms[i];
			int index = m_transforms.IndexOf(mixingTransform);
			if (index != -1)
			{
				// Matches are gathered first so the loop over animation states runs once for the
				// whole batch, and transforms that were never added are ignored.
				m_workingTransforms.Add(mixingTransform);
				m_transforms.RemoveAt(index);
			}
		}
		foreach (AnimationState state in base.animation)
		{
			for (int j = 0; j < m_workingTransforms.Count; j++)
			{
				state.RemoveMixingTransform(m_workingTransforms[j]);
			}
		}
		m_workingTransforms.Clear();
	}
}
