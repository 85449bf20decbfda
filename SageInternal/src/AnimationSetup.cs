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
		Transform[] componentsInChildren = m_root.GetComponentsInChildren<Transform>();
		AddTransforms(componentsInChildren);
	}

	/// <summary>
	/// Adds the transforms as mixing transforms to every state on the Animation, and records them
	/// for later removal.
	/// </summary>
	public void AddTransforms(Transform[] a_transforms)
	{
		foreach (AnimationState item in base.animation)
		{
			for (int i = 0; i < a_transforms.Length; i++)
			{
				item.AddMixingTransform(a_transforms[i]);
			}
		}
		m_transforms.AddRange(a_transforms);
	}

	/// <summary>
	/// Only transforms added earlier are removed. They are collected first so that each is removed
	/// from every state after the list lookup.
	/// </summary>
	public void RemoveTransforms(Transform[] a_transforms)
	{
		for (int i = 0; i < a_transforms.Length; i++)
		{
			Transform transform = a_transforms[i];
			int num = m_transforms.IndexOf(transform);
			if (num != -1)
			{
				m_workingTransforms.Add(transform);
				m_transforms.RemoveAt(num);
			}
		}
		foreach (AnimationState item in base.animation)
		{
			for (int j = 0; j < m_workingTransforms.Count; j++)
			{
				item.RemoveMixingTransform(m_workingTransforms[j]);
			}
		}
		m_workingTransforms.Clear();
	}
}
