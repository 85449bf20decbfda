/*
 * Picks clips from an array by one of three rules: uniform random, random without repeats until
 * every clip has been used, or in order with wrap-around. The shuffle pool and the sequence index
 * persist between calls on the component.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundSet : MonoBehaviour
{
	public enum ClipSelection
	{
		Random,
		RandomExhaustive,
		Sequential
	}
	
	[System.Serializable]
	public class Data
	{
		public ClipSelection ClipSelection;
		public AudioClip[] Clips;
	}

	[SerializeField]
	private ClipSelection m_clipSelection;
	[SerializeField]
	private AudioClip[] m_clips;
	
	private int m_sequentialClipIndex;
	private List<AudioClip> m_randomExhaustiveClips = new List<AudioClip>();

	public AudioClip[] Clips
	{
		get { return m_clips; }
		set { m_clips = value; }
	}

	public AudioClip SelectClip()
	{
		// An empty array returns null before any selection rule runs.
		if(m_clips.Length == 0)
		{
			return null;
		}
		
		switch(m_clipSelection)
		{
		case ClipSelection.Random:
			return SelectRandomClip();

		case ClipSelection.RandomExhaustive:
			return SelectRandomExhaustiveClip();

		case ClipSelection.Sequential:
			return SelectSequentialClip();

		default:
			throw new System.NotSupportedException();
		}
	}

	private AudioClip SelectRandomClip()
	{
		int clipIndex = Random.Range(0, m_clips.Length);
		return m_clips[clipIndex];
	}

	private AudioClip SelectRandomExhaustiveClip()
	{
		// The pool refills only once it is empty, so with three clips each one appears once in
		// every three picks.
		if(m_randomExhaustiveClips.Count == 0)
		{
			m_randomExhaustiveClips.AddRange(m_clips);
		}

		int clipIndex = Random.Range(0, m_randomExhaustiveClips.Count);
		AudioClip nextClip = m_randomExhaustiveClips[clipIndex];
		m_randomExhaustiveClips.RemoveAt(clipIndex);
		return nextClip;
	}

	private AudioClip SelectSequentialClip()
	{
		AudioClip nextClip = m_clips[m_sequentialClipIndex++];
		// Resetting after the increment keeps the index in range; with 3 clips it goes 0, 1, 2, 0.
		if(m_sequentialClipIndex == m_clips.Length)
		{
			m_sequentialClipIndex = 0;
		}
		return nextClip;
	}
}
