using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Music : MonoBehaviour
{
	[SerializeField]
	private SoundInstance m_titleMusic;
	[SerializeField]
	private SoundInstance m_gameMusic;
	[SerializeField]
	private float m_crossFadeTime;

	private SoundInstance m_currentMusic;
	private SoundInstance m_targetMusic;

	/// <summary>
	/// Both tracks start silent and inactive so the first cross-fade fades in from nothing.
	/// </summary>
	private void Start()
	{
		m_titleMusic.gameObject.SetActive(false);
		m_gameMusic.gameObject.SetActive(false);
		m_titleMusic.AudioSource.Stop();
		m_gameMusic.AudioSource.Stop();

		// using event late, assuming we've been enabled at load time
		OnLevelWasLoaded(-1);
	}

	private void OnLevelWasLoaded(int a_level)
	{
		// The scene name determines which music set should be played.
		if(Application.loadedLevelName == "title" || Application.loadedLevelName == "loader" || Application.loadedLevelName == "dev_launcher")
		{
			CrossFadeTo(m_titleMusic);
		}
		else
		{
			CrossFadeTo(m_gameMusic);
		}
	}

	/// <summary>
	/// With no fade running, the requested track becomes the target and a new fade starts; asking
	/// for the current or pending track does nothing.
	/// </summary>
	private void CrossFadeTo(SoundInstance a_music)
	{
		// If scenes are swapped while the music is cross-fading, the pending target
		// is promoted to current when it isn't what we want to play.

		if(m_targetMusic != null && m_targetMusic != a_music)
		{
			// go target music to current music
			if(m_currentMusic != null)
			{
				Playlist playList = m_currentMusic.gameObject.GetComponent<Playlist>();
				if(playList)
				{
					playList.StopPlayList();
				}
				else
				{
					m_currentMusic.AudioSource.Stop();
				}

				m_currentMusic.gameObject.SetActive(false);
			}

			m_currentMusic = m_targetMusic;
			m_currentMusic.Volume = SoundManager.Instance.GetChannelByType(SoundChannel.Type.Music).Volume;
			m_targetMusic = null;
		}

		if(a_music != m_currentMusic && a_music != m_targetMusic)
		{
			m_targetMusic = a_music;
			// Stops the interrupted fade so only one coroutine writes the volumes.
			StopAllCoroutines();
			StartCoroutine(CrossFade());
		}
	}

	private IEnumerator CrossFade()
	{
		m_targetMusic.gameObject.SetActive(true);
		Playlist playList = m_targetMusic.gameObject.GetComponent<Playlist>();
		if(playList)
		{
			playList.StartPlayList();
		}
		else
		{
			m_targetMusic.AudioSource.Play();
		}
		// The target starts playing at zero and is raised by the loop below.
		m_targetMusic.Volume = 0f;
		
		SoundChannel musicChannel = SoundManager.Instance.GetChannelByType(SoundChannel.Type.Music);
		
		float timeRemaining = m_crossFadeTime;
		while(timeRemaining > 0f)
		{
			yield return null;
			
			// Time.deltaTime is 0 in the first frame since the scene has just been loaded
			float dt = Time.deltaTime > 0f ? Time.deltaTime : (1.0f / 30.0f);
			timeRemaining = Mathf.Max(0f, timeRemaining - dt);
			// t runs from 1 down to 0; for example, with a 2 second fade and 0.5 seconds elapsed,
			// t is 0.75, so the old track plays at 75% and the new at 25% of the channel volume.
			float t = timeRemaining / m_crossFadeTime;
			
			if(m_currentMusic != null)
			{
				m_currentMusic.Volume = musicChannel.Volume * t;
			}
			
			m_targetMusic.Volume = musicChannel.Volume * (1f - t);
		}
		
		if(m_currentMusic != null)
		{
			Playlist currentPlayList = m_currentMusic.gameObject.GetComponent<Playlist>();
			if(currentPlayList)
			{
				currentPlayList.StopPlayList();
			}
			else
			{
				m_currentMusic.AudioSource.Stop();
			}
			
			m_currentMusic.gameObject.SetActive(false);
		}
		
		// Only when the fade has finished does the target become current.
		m_currentMusic = m_targetMusic;
		m_targetMusic = null;
	}
}
