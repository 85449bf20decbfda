/*
 * A serialisable volume, pitch and pause group that SoundManager holds for each channel type.
 * Setting any of the three pushes the value to every registered SoundInstance. Volume is also
 * saved to PlayerPrefs under a key chosen by the type. Init has to run first so that the stored
 * volume, defaulting to 1, is loaded and applied.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class SoundChannel
{
	public enum Type
	{
		Gameplay,
		UI,
		Music,
		Voice,
		Ambience
	}
	
	[SerializeField]
	private Type m_type;
	
	/// <summary>
	/// Filled through SoundInstance.AddToChannel when instances are enabled, and emptied as they
	/// are disabled.
	/// </summary>
	private List<SoundInstance> m_instances = new List<SoundInstance>();
	private float m_volume = 1f;
	private float m_pitch = 1f;
	private bool m_paused;

	public Type ChannelType
	{
		get { return m_type; }
	}

	public float Volume
	{
		get { return m_volume; }
		set
		{
			m_volume = value;
			foreach(SoundInstance instance in m_instances)
			{
				instance.ChannelVolume = value;
			}
			// Saving happens on every set, including the one inside Init, so loading writes the
			// same value back.
			SetPlayerPrefsVolume();
		}
	}

	public float Pitch
	{
		get { return m_pitch; }
		set
		{
			m_pitch = value;
			foreach(SoundInstance instance in m_instances)
			{
				instance.ChannelPitch = value;
			}
		}
	}
	
	public bool Paused
	{
		get { return m_paused; }
		set
		{
			m_paused = value;
			foreach(SoundInstance instance in m_instances)
			{
				instance.Paused = value;
			}
		}
	}

	public void Init()
	{
		Volume = GetVolumeFromPlayerPrefs();
	}
	
	public void Add(SoundInstance a_instance)
	{
		if(m_instances.Contains(a_instance) == false)
		{
			m_instances.Add(a_instance);
		}

		// Syncs the current settings even when the instance was already registered, so adding it
		// again refreshes it.
		a_instance.ChannelVolume = Volume;
		a_instance.ChannelPitch = Pitch;
		a_instance.Paused = Paused;
	}

	public void Remove(SoundInstance a_instance)
	{
		m_instances.Remove(a_instance);
	}

	private float GetVolumeFromPlayerPrefs()
	{
		switch(m_type)
		{
		case Type.Gameplay:
			return PlayerPrefs.GetFloat("audioGame", 1f);
			
		case Type.Music:
			return PlayerPrefs.GetFloat("audioMusic", 1f);
			
		case Type.UI:
			return PlayerPrefs.GetFloat("audioUI", 1f);
			
		case Type.Voice:
			return PlayerPrefs.GetFloat("audioVoice", 1f);
			
		case Type.Ambience:
			return PlayerPrefs.GetFloat("audioAmbience", 1f);
			
		default:
			// Thrown for a type with no stored key; SetPlayerPrefsVolume ignores such a type
			// instead.
			throw new NotSupportedException();
		}
	}

	private void SetPlayerPrefsVolume()
	{
		switch(m_type)
		{
		case Type.Gameplay:
			PlayerPrefs.SetFloat("audioGame", m_volume);
			break;

		case Type.Music:
			PlayerPrefs.SetFloat("audioMusic", m_volume);
			break;

		case Type.UI:
			PlayerPrefs.SetFloat("audioUI", m_volume);
			break;

		case Type.Voice:
			PlayerPrefs.SetFloat("audioVoice", m_volume);
			break;

		case Type.Ambience:
			PlayerPrefs.SetFloat("audioAmbience", m_volume);
			break;

		default:
			break;
		}
	}
}
