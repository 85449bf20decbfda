/*
 * On start, randomizes a skeleton's head. It picks one skull uniformly from the normal and special
 * skulls combined. Each skull accessory, the jaw and each other object is then rolled on its own
 * against its chance and activated if the roll passes. Skull accessories are rolled only when a
 * normal skull was chosen.
 */
using UnityEngine;
using System;

public class SkeletonHead : MonoBehaviour
{
	// Non-visible skulls are there because the sockets are too low on the animation. As a
	// temp fix, we have the jaw appear randomly
	[Serializable]
	public class ObjectChance
	{
		public GameObject Object;
		public float Chance;
	}

	[SerializeField]
	private GameObject[] m_skulls;

	[SerializeField]
	private GameObject[] m_specialSkulls;

	[SerializeField]
	private ObjectChance[] m_skullAccessories;

	[SerializeField]
	private ObjectChance m_jaw;

	[SerializeField]
	private ObjectChance[] m_others;

	void Start()
	{
		// Indices below m_skulls.Length select a normal skull and the rest a special one; with 4
		// normal and 1 special, index 4 selects special skull 4 - 4 = 0.
		int index = UnityEngine.Random.Range(0, m_skulls.Length + m_specialSkulls.Length);
		if (index < m_skulls.Length)
		{
			GameObject skull = m_skulls[index];
			if (skull != null)
			{
				skull.SetActive(true);
			}

			foreach (ObjectChance skullAccessories in m_skullAccessories)
			{
				if (UnityEngine.Random.value <= skullAccessories.Chance)
				{
					skullAccessories.Object.SetActive(true);
				}
			}
		}
		else
		{
			GameObject skull = m_specialSkulls[index - m_skulls.Length];
			if (skull != null)
			{
				skull.SetActive(true);
			}
		}

		if (UnityEngine.Random.value <= m_jaw.Chance)
		{
			m_jaw.Object.SetActive(true);
		}

		foreach (ObjectChance other in m_others)
		{
			if (UnityEngine.Random.value <= other.Chance)
			{
				other.Object.SetActive(true);
			}
		}
	}
}
