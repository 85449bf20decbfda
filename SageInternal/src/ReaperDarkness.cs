using UnityEngine;
using System.Collections;

public class ReaperDarkness : MonoBehaviour, ITransition
{
    [SerializeField]
    private Light m_playerLightPrefab;
    [SerializeField]
    private float m_darknessInTime = 1f;
    [SerializeField]
    private float m_darknessTime = 8f;
    [SerializeField]
    private float m_darknessOutTime = 8f;
    [SerializeField]
    private AnimationCurve m_darknessInCurve = AnimationCurve.EaseInOut(0f, 1f, 1f, 0f);
    [SerializeField]
    private AnimationCurve m_darknessOutCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    private static ReaperDarkness m_instance;
    private Light m_playerLight;
    private float m_playerLightIntensity;
    private float m_currentLightScale;

    /// <summary>
    /// This transition can never be skipped.
    /// </summary>
    public bool Skip
    {
        get
        {
            return false;
        }
    }

    // Scales the player light's original intensity.
    private float PlayerLightScale
    {
        set
        {
            m_playerLight.intensity = m_playerLightIntensity * value;
        }
    }

    // If the darkness effect is already running, take over its light scale and destroy the old instance and its light.
    private void Awake()
    {
        // The newcomer continues from the current scale instead of jumping, and removes the old
        // instance and its light because the old Start never reaches its cleanup.
        if (m_instance != null)
        {
            m_currentLightScale = m_instance.m_currentLightScale;
            Destroy(m_instance.m_playerLight.gameObject);
            Destroy(m_instance.gameObject);
        }
        m_instance = this;
    }

    private void OnDestroy()
    {
        // A replaced instance is destroyed after the newcomer has taken m_instance; clearing
        // without this check would drop the newcomer.
        if (this == m_instance)
        {
            m_instance = null;
        }
    }

    private IEnumerator Start()
    {
        LevelLighting.Instance.EaseSceneLights(this, m_currentLightScale, m_darknessInTime, m_darknessInCurve);

        // The player's personal light is instantiated on the player.
        m_playerLight = ObjectUtils.Instantiate<Light>(m_playerLightPrefab, PlayerController.Instance.transform);

        // The prefab's intensity is the reference that PlayerLightScale multiplies.
        m_playerLightIntensity = m_playerLight.intensity;

        // Ease the player light in.
        yield return StartCoroutine(EasePlayerLight(m_darknessInTime, m_darknessInCurve, false));

        // Hold the darkness.
        yield return new WaitForSeconds(m_darknessTime);

        // Ease back out.
        LevelLighting.Instance.EaseSceneLights(this, 0f, m_darknessOutTime, m_darknessOutCurve);
        yield return StartCoroutine(this.EasePlayerLight(m_darknessOutTime, m_darknessOutCurve, true));

        // Destroy the player light and this effect.
        ObjectUtils.Destroy(m_playerLight.gameObject);
        ObjectUtils.Destroy(base.gameObject);
    }

    // Eases player lighting in or out (If inverted by a_inverse)
    private IEnumerator EasePlayerLight(float a_time, AnimationCurve a_lightScale, bool a_inverse)
    {
        // Resumes partway: with a scale of 0.4, fading in starts at 0.4 of a_time; fading out over
        // 8 s starts at (1 - 0.4) * 8 = 4.8 s.
        float startTimeScale = a_inverse ? 1f - this.m_currentLightScale : this.m_currentLightScale;
        float time = startTimeScale * a_time;
        // At the end already, the loop is skipped and only the final values below apply.
        while (time < a_time)
        {
            float t = time / a_time;
            // Goes 0 to 1 while fading in and 1 to 0 while fading out, so a later instance can
            // resume from here.
            m_currentLightScale = (a_inverse ? 1f - t : t);
            // With the default in curve, intensity goes from 0 at t=0 to full at t=1; the default
            // out curve reverses this.
            PlayerLightScale = 1f - a_lightScale.Evaluate(t);
            // Yields before advancing, so the first frame uses the start time.
            yield return null;
            time += Time.deltaTime;
        }
        // Uses curve(0), not 1 - curve(1); with the defaults both give full light after fading in
        // and none after fading out.
        PlayerLightScale = a_lightScale.Evaluate(0f);
        m_currentLightScale = (a_inverse ? 0f : 1f);
    }

    public IEnumerator WaitForSeconds(float a_time)
    {
        yield return new WaitForSeconds(a_time);
    }
}
