/*
 * Coroutine that fades a texture's alpha in or out over a set duration, using either game time or
 * real time. IsFading stays true while it runs.
 */
using System.Collections;
using UnityEngine;

public class FadeUITexture : MonoBehaviour
{
	public bool IsFading
	{
		get { return m_isFading; }
	}

	public IEnumerator Fade(bool a_inOut)
	{
		m_isFading = true;

		float from = a_inOut ? 0.0f : 1.0f;
		float to = a_inOut ? 1.0f : 0.0f;

		// Starts from the current alpha, so a partial fade resumes midway. Fading in from alpha
		// 0.5 with duration 1 starts the timer at 0.5.
		float timer = m_fadeDuration * Mathf.InverseLerp(from, to, m_texture.color.a);
		float lastTime = m_useRealTime ? Game.RealTime : Time.time;

		// Each frame adds the time elapsed since the previous frame, until the timer passes the
		// duration.
		while(timer <= m_fadeDuration)
		{
			float time = (m_useRealTime ? Game.RealTime : Time.time) - lastTime;
			timer += time;
			lastTime += time;

			float alpha = Mathf.Lerp(from, to, timer / m_fadeDuration);

			Color color = m_texture.color;
			color.a = alpha;
			m_texture.color = color;

			yield return null;
		}

		Color finalColor = m_texture.color;
		finalColor.a = to;
		
		m_texture.color = finalColor;
	
		m_isFading = false;
	}

	[SerializeField]
	private UITexture m_texture;
	[SerializeField]
	private float m_fadeDuration = 1.0f;
	[SerializeField]
	private bool m_useRealTime = true;

	private bool m_isFading;
}
