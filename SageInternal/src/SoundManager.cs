/*
 * Global audio singleton that owns the configured SoundChannels. Awake loads their saved volumes
 * and spawns the Music prefab from Resources as a child. Start registers every SoundInstance
 * already in the scene and keeps the manager alive across scene loads. Disabling it mutes the
 * AudioListener and remembers the previous volume, which enabling restores.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour, IGlobalSingleton
{
	[SerializeField]
	private SoundChannel[] m_channels;
	
	private static SoundManager m_instance;
	
	private float m_listenerVolume;
	
	public static SoundManager Instance
	{
		get
		{
			return m_instance;
		}
	}
	
	private void Awake()
	{
		m_instance = this;
		m_listenerVolume = AudioListener.volume;
		foreach(SoundChannel channel in m_channels)
		{
			if(channel != null)
			{
				channel.Init();
			}
		}
		GameObject music = Resources.Load("Music/music") as GameObject;
		if(music != null)
		{
			Music musicInst = music.GetComponent<Music>();
			if(musicInst != null)
			{
				Music newMusic = Instantiate(musicInst) as Music;
				newMusic.transform.parent = this.transform;
			}
		}

	}
	
	private void OnDestroy()
	{
		m_instance = null;
	}
	
	private void Start()
	{
		// Instances enabled before Instance was set found no channel and were muted, so they are
		// added here.
		SoundInstance[] soundInstances = FindObjectsOfType(typeof(SoundInstance)) as SoundInstance[];
		foreach(SoundInstance instance in soundInstances)
		{
			instance.AddToChannel();
		}

		DontDestroyOnLoad(this);
	}
	
	private void OnEnable()
	{
		AudioListener.volume = m_listenerVolume;
	}
	
	private void OnDisable()
	{
		m_listenerVolume = AudioListener.volume;
		AudioListener.volume = 0f;
	}
	
	public SoundChannel GetChannelByType(SoundChannel.Type a_channelType)
	{
		for(int i = 0; i < m_channels.Length; i++)
		{
			SoundChannel channel = m_channels[i];
			if(channel != null && channel.ChannelType == a_channelType)
			{
				return channel;
			}
		}
		return null;
	}
	
	public bool HasInstance
	{
		get
		{
			return Instance != null;
		}
	}
}
