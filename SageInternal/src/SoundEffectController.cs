/*
 * Plays an AudioSource clip chosen from a SoundSet, with random volume and pitch scalars, an
 * optional random start delay, and volume fades. Volume and pitch are applied through a
 * SoundInstance component, which is added if the object lacks one. Setting emit starts a fade-out
 * that ends by stopping the source. IsDone holds once playback has begun, the source is no longer
 * playing and the children are done.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundEffectController : EffectController
{
    [SerializeField] private SoundSet m_soundSet;
    [SerializeField] private float m_delayMin;
    [SerializeField] private float m_delayMax;
    [SerializeField] private float m_fadeInDuration;
    [SerializeField] private float m_fadeOutDuration;
    [SerializeField] private float m_volumeScalarMin = 1.0f;
    [SerializeField] private float m_volumeScalarMax = 1.0f;
    [SerializeField] private float m_pitchScalarMin = 1.0f;
    [SerializeField] private float m_pitchScalarMax = 1.0f;

    private AudioSource m_audioSource;
    private float m_volume;
    private float m_volumeScalar;
    private bool m_hasPlayed;

    public bool emit
    {
        set
        {
            StopCoroutine("FadeIn");
            StartCoroutine(FadeOut());
        }
    }

    protected override bool IsDone
    {
        get { return m_hasPlayed && !m_audioSource.isPlaying && base.IsDone; }
    }

    private SoundInstance SoundInstance
    {
        // Looked up on every access, so it finds the component added in OnEnable.
        get { return GetComponent<SoundInstance>(); }
    }

    private float Volume
    {
        set
        {
            m_volume = value;
            // m_volume is the fade level from 0 to 1, multiplied by this play's random scalar; a
            // fade of 0.5 with a scalar of 0.8 sets 0.4.
            SoundInstance.Volume = m_volume * m_volumeScalar;
        }
    }

    private float Pitch
    {
        set { SoundInstance.Pitch = value; }
    }

    private void OnEnable()
    {
        m_audioSource = GetComponent<AudioSource>();

        // The component has to exist before the Pitch assignment below, because Pitch writes
        // through it.
        if (SoundInstance == null)
        {
            m_audioSource.gameObject.AddComponent<SoundInstance>();
        }

        if (m_soundSet != null)
        {
            var clip = m_soundSet.SelectClip();
            if (clip != null)
            {
                m_audioSource.clip = clip;
            }
        }

        m_volume = 0.0f;
        m_volumeScalar = UnityEngine.Random.Range(m_volumeScalarMin, m_volumeScalarMax);
        Pitch = UnityEngine.Random.Range(m_pitchScalarMin, m_pitchScalarMax);

        // A delay applies if either bound is positive, and Random.Range picks a value between the
        // bounds; the source is stopped so it stays silent during the delay.
        if (m_delayMin > 0.0f ||
            m_delayMax > 0.0f)
        {
            m_audioSource.Stop();
            var delay = UnityEngine.Random.Range(m_delayMin, m_delayMax);
            Invoke("Play", delay);
        }
        else
        {
            Play();
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        // Reset so that a re-enabled object is not judged done before its delayed Play runs.
        m_hasPlayed = false;
    }

    private void Play()
    {
        m_hasPlayed = true;
        m_audioSource.Play();
        StartCoroutine("FadeIn");
    }

    private IEnumerator FadeIn()
    {
        var time = Time.time;
        while(Time.time - time < m_fadeInDuration)
        {
            var t = (Time.time - time) / m_fadeInDuration;
            Volume = t;
            yield return null;
        }
        Volume = 1.0f;
    }

    private IEnumerator FadeOut()
    {
        // Backdates the start so the fade-out continues from the current level: a 1 s fade begun
        // at level 0.25 finishes after 0.25 s.
        var time = Time.time - m_fadeOutDuration * (1.0f - m_volume);
        while(Time.time - time < m_fadeOutDuration)
        {
            var t = (Time.time - time) / m_fadeOutDuration;
            Volume = 1.0f - t;
            yield return null;
        }
        Volume = 0.0f;
        m_audioSource.Stop();
    }
}
