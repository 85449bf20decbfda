/*
 * Fades a ProFlare's global alpha in after an optional delay, and fades it out after m_duration or
 * when emit is set. All alpha values are scaled by the alpha the flare had when enabled. The flare
 * is done once it has played, its alpha is zero and its children are done; EffectController then
 * destroys it.
 */
using System.Collections;
using UnityEngine;

public class FlareEffectController : EffectController
{
    [SerializeField] private float m_delay;
    [SerializeField] private float m_fadeInDuration;
    [SerializeField] private float m_fadeOutDuration;
    [SerializeField] private float m_duration;

    private ProFlare m_proFlare;
    private float m_proFlareAlpha;
    private float m_alpha;
    private bool m_hasPlayed;

    public bool emit
    {
        set
        {
            // Any value, true or false, starts the fade-out; CancelInvoke drops a pending Play or
            // Stop.
            StopCoroutine("FadeIn");
            m_hasPlayed = true;
            StartCoroutine(FadeOut());
            CancelInvoke();
        }
    }

    private float Alpha
    {
        set
        {
            m_alpha = value;
            // m_proFlareAlpha is the flare's own alpha captured in OnEnable, so Alpha 1 restores
            // that value rather than forcing full opacity.
            m_proFlare.GlobalAlpha = m_proFlareAlpha * m_alpha;
        }
    }

    protected override bool IsDone
    {
        get { return m_hasPlayed && m_proFlare.GlobalAlpha == 0.0f && base.IsDone; }
    }

    private void Awake()
    {
        gameObject.layer = LayerMask.NameToLayer("Flare");
    }

    private void OnEnable()
    {
        m_proFlare = GetComponent<ProFlare>();
        m_proFlareAlpha = m_proFlare.GlobalAlpha;
        m_alpha = 0.0f;
        Alpha = m_alpha;

        if (m_delay > 0.0f)
        {
            Invoke("Play", m_delay);
        }
        else
        {
            Play();
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        // IsDone requires m_hasPlayed, so a flare disabled before it played can still count as
        // done.
        m_hasPlayed = true;
    }

    private void Play()
    {
        StartCoroutine("FadeIn");

        if (m_duration > 0.0f)
        {
            Invoke("Stop", m_duration);
        }
    }

    private void Stop()
    {
        emit = false;
    }

    private IEnumerator FadeIn()
    {
        var time = Time.time;
        while (Time.time - time < m_fadeInDuration)
        {
            var t = (Time.time - time) / m_fadeInDuration;
            Alpha = t;
            yield return null;
        }
        Alpha = 1.0f;
        m_hasPlayed = true;
    }

    private IEnumerator FadeOut()
    {
        // Backdates the start so the fade continues from the current alpha: a 2 s fade-out begun
        // at alpha 0.5 starts as if 1 s had passed and reaches zero 1 s later.
        var time = Time.time - m_fadeOutDuration * (1.0f - m_alpha);
        while (Time.time - time < m_fadeOutDuration)
        {
            var t = (Time.time - time) / m_fadeOutDuration;
            Alpha = 1.0f - t;
            yield return null;
        }

        // Keeps forcing zero every frame until the object is destroyed.
        while (true)
        {
            Alpha = 0.0f;
            yield return null;
        }
    }
}
