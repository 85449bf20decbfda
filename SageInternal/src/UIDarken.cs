/*
 * Counts references to a darkening overlay: the first Show fades it in and the Hide that brings
 * the count back to zero fades it out. UseShopDepth moves it between the shop depth and the depth
 * it had at Awake.
 */
using UnityEngine;

public class UIDarken : MonoBehaviour
{
	[SerializeField]
	private FadeUITexture m_fade;
	[SerializeField]
	private float m_shopDepth = 138.0f;
	private float m_standardDepth;
	private int m_referenceCount;

	public bool UseShopDepth
	{
		set
		{
			if (value)
				transform.localPosition = new Vector3(0.0f, 0.0f, m_shopDepth);
			else
				transform.localPosition = new Vector3(0.0f, 0.0f, m_standardDepth);
		}
	}

	void Awake()
	{
		m_standardDepth = transform.localPosition.z;
	}

	public void Show()
	{
		// Calls in between only change the count, and stopping running coroutines keeps a fade in
		// and a fade out from overlapping.
		if (m_referenceCount++ == 0)
		{
			StopAllCoroutines();
			StartCoroutine(m_fade.Fade(true));
		}
	}

	public void Hide()
	{
		if (--m_referenceCount == 0)
		{
			StopAllCoroutines();
			StartCoroutine(m_fade.Fade(false));
		}
	}
}
