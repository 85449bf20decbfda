/*
 * Wraps a required AudioSource so that its volume and pitch become reference × channel × own
 * value; for example, reference 0.8, channel 0.5 and own 1 give 0.4. OnEnable captures the
 * AudioSource's authored volume and pitch as the reference and joins the matching SoundChannel.
 * OnDisable leaves the channel and restores those values.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundInstance : MonoBehaviour
{
	[SerializeField]
	private SoundChannel.Type m_channelType;
	
	private float m_referenceVolume;
	private float m_channelVolume;
	private float m_volume = 1f;

	private float m_referencePitch;
	private float m_channelPitch;
	private float m_pitch = 1f;
	
	private bool m_wasPlaying;
	private bool m_hasReference;

	public AudioSource AudioSource
	{
		get { return GetComponent<AudioSource>(); }
	}

	public SoundChannel.Type ChannelType
	{
		set { m_channelType = value; }
	}

	public SoundChannel Channel
	{
		get { return SoundManager.Instance != null ? SoundManager.Instance.GetChannelByType(m_channelType) : null; }
	}

	public float ChannelVolume
	{
		set
		{
			m_channelVolume = value;
			UpdateVolume();
		}
	}

	public float Volume
	{
		get { return m_volume; }
		set
		{
			m_volume = value;
			UpdateVolume();
		}
	}

	public float ChannelPitch
	{
		set
		{
			m_channelPitch = value;
			UpdatePitch();
		}
	}
	
	public float Pitch
	{
		get { return m_pitch; }
		set
		{
			m_pitch = value;
			UpdatePitch();
		}
	}
	
	public bool Paused
	{
		set
		{
			if(value)
			{
				// The OR keeps the flag set when pausing twice, so a second pause of an already
				// paused source still lets it resume later.
				m_wasPlaying = m_wasPlaying || AudioSource.isPlaying;
				AudioSource.Pause();
			}
			else if(m_wasPlaying)
			{
				m_wasPlaying = false;
				AudioSource.Play();
			}
		}
	}

	private void OnEnable()
	{
		m_referenceVolume = AudioSource.volume;
		m_referencePitch = AudioSource.pitch;
		m_hasReference = true;

		AddToChannel();
	}

	private void OnDisable()
	{
		RemoveFromChannel();

		AudioSource.volume = m_referenceVolume;
		AudioSource.pitch = m_referencePitch;
		m_hasReference = false;
	}

	public void AddToChannel()
	{
		SoundChannel channel = Channel;
		if(channel != null)
		{
			channel.Add(this);
		}
		else
		{
			// With no SoundManager, the instance stays muted with neutral pitch until it joins a
			// channel; SoundManager.Start registers all instances that exist by then.
			ChannelVolume = 0f;
			ChannelPitch = 1f;
		}
	}

	public void RemoveFromChannel()
	{
		SoundChannel channel = Channel;
		if(channel != null)
		{
			channel.Remove(this);
		}
	}

	private void UpdateVolume()
	{
		// Before OnEnable captures a reference, or after OnDisable, values are stored but not
		// applied to the AudioSource.
		if(m_hasReference)
		{
			AudioSource.volume = m_referenceVolume * m_channelVolume * m_volume;
		}
	}

	private void UpdatePitch()
	{
		if(m_hasReference)
		{
			AudioSource.pitch = m_referencePitch * m_channelPitch * m_pitch;
		}
	}
}
