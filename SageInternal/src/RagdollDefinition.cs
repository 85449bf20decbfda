/*
 * Maps the serialized impulse bodies onto a live hierarchy by name, returning only those found
 * under the given root and dropping any without a match.
 */
using System.Collections.Generic;
using UnityEngine;

public class RagdollDefinition : MonoBehaviour
{
	[SerializeField]
	private Transform[] m_impulseBodies;

	public Transform[] GetRagdollImpulseBodies(Transform a_transform)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < m_impulseBodies.Length; i++)
		{
			Transform transform = ObjectUtils.FindChild(a_transform, m_impulseBodies[i].name);
			if (transform != null)
			{
				list.Add(transform);
			}
		}
		return list.ToArray();
	}
}
