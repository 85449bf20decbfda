/*
 * Turns on one random look at start: either a complete look from m_all, or one hair and one face
 * object picked independently.
 */
using UnityEngine;

public class BanditHair : MonoBehaviour
{
	[SerializeField]
	private GameObject[] m_all;

	[SerializeField]
	private GameObject[] m_hair;

	[SerializeField]
	private GameObject[] m_face;

	private void Start()
	{
		// The hair and face path gets Mathf.Max(hair, face) slots. For example, 3 full looks, 2
		// hair and 4 face objects give 7 slots, and 3 of those pick from m_all.
		int lookIndex = Random.Range(0, m_all.Length + Mathf.Max(m_hair.Length, m_face.Length));
		if (lookIndex < m_all.Length)
		{
			GameObject allObject = m_all[lookIndex];
			if (allObject != null)
			{
				allObject.SetActive(true);
			}
		}
		else
		{
			GameObject hairObject = m_hair[Random.Range(0, m_hair.Length)];
			if (hairObject != null)
			{
				hairObject.SetActive(true);
			}
			GameObject faceObject = m_face[Random.Range(0, m_face.Length)];
			if (faceObject != null)
			{
				faceObject.SetActive(true);
			}
		}
	}
}
