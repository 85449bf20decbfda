/*
 * Plays an array of clips through the required AudioSource one after another, wrapping back to the
 * first. Awake picks the starting clip. StartPlayList begins playback and a watcher coroutine, and
 * StopPlayList halts both; the Music cross-fader uses these two for music objects that carry a
 * Playlist.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(AudioSource))]
public class Playlist : MonoBehaviour
{
	[SerializeField]
	private bool m_randStart = true;
	[SerializeField]
	private AudioClip[] m_playlist;
	private AudioSource m_audioSource;
	private int m_currentTrack;

	private void Awake()
	{
		m_audioSource = GetComponent<AudioSource>();
		// Random.Range with int bounds excludes the maximum, so the start index lies in 0 to
		// Length-1.
		m_currentTrack = m_randStart ? Random.Range(0,m_playlist.Length) : 0;
		m_audioSource.clip = m_playlist[m_currentTrack];
	}

	public void StartPlayList()
	{
		if(!m_audioSource.isPlaying)
		{
			m_audioSource.Play();
			StartCoroutine(NextTrack());
		}
	}

	public void StopPlayList()
	{
		m_audioSource.Stop();
		StopAllCoroutines();
	}

	private IEnumerator NextTrack()
	{
		while(true)
		{
			if(!m_audioSource.isPlaying)
			{
				// only advance when the current track is done
				m_currentTrack = (m_currentTrack + 1) % m_playlist.Length;
				m_audioSource.clip = m_playlist[m_currentTrack];
				m_audioSource.Play();
			}
			
			// Sleeps for the rest of the current clip before checking isPlaying again: a 120 s
			// clip at 30 s waits 90 s.
			yield return new WaitForSeconds(m_audioSource.clip.length - m_audioSource.time);
		}
	}

}
