/*
 * Scales a level's scene lights, ambient light, fog colour and a shader-wide light factor by one
 * value in 0..1. The scale is applied against base values captured in Start, so Start must run
 * before the scale is set. EaseSceneLights drives that scale along a curve over time during a
 * transition. The transition-model methods switch off shadow casting on a model's renderers and
 * later restore it. Rim texture and colour are pushed to shader globals at Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[ExecuteInEditMode]
public class LevelLighting : MonoBehaviour
{
    static public LevelLighting Instance
    {
        get
        {
            // Looks the component up on the current level on every access, so it needs both
            // LevelManager.Instance and a current level.
            return LevelManager.Instance.CurrentLevel.GetComponent<LevelLighting>();
        }
    }

    private struct LevelLight
    {
        public Light Light;
        public float Intensity;
    }

    [SerializeField] private float m_sceneLightScale = 1.0f;
    [SerializeField] private Color m_rimColor = new Color (0.3f, 0.3f, 0.3f);
    [SerializeField] private Texture2D m_rimTexture;
    private List<LevelLight> m_sceneLights = new List<LevelLight> ();
    /// <summary>
    /// Starts at float.MaxValue so the first set always applies.
    /// </summary>
    private float m_lastSceneLightScale = float.MaxValue;
    private Color m_ambientLight;
    private Color m_fogColor;

    private List<Renderer> m_transitionModelRenderers = new List<Renderer>();

    public float SceneLightScale
    {
        set
        {
            float value2 = Mathf.Clamp01(value);
            // Values that match the last applied one after clamping are skipped; for example,
            // setting 1.2 and then 1.5 applies only once, since both clamp to 1.
            if (m_lastSceneLightScale != value2)
            {
                m_lastSceneLightScale = m_sceneLightScale = value2;

                Shader.SetGlobalFloat ("_LightScale", m_sceneLightScale);
                RenderSettings.ambientLight = m_ambientLight * m_sceneLightScale;
                RenderSettings.fogColor = m_fogColor * m_sceneLightScale;

                for (int i = 0; i < m_sceneLights.Count; ++i)
                {
                    LevelLight light = m_sceneLights[i];
                    if (light.Light)
                    {
                        light.Light.intensity = light.Intensity * m_sceneLightScale;

                        // Make the shadows more dark when the level has darker lighting
                        if (LevelManager.Instance != null)
                        {
                            float sceneLightShadowAdjustment = LevelManager.Instance.SceneLightShadowAdjustment;
                            // For example, with an adjustment of 0.5, scale 1 gives min(1.5, 1) /
                            // 1.5 ≈ 0.67, and scale 0.25 gives 0.75 / 1.5 = 0.5.
                            light.Light.shadowStrength = Mathf.Clamp01(m_sceneLightScale + sceneLightShadowAdjustment) * (1.0f / (1.0f + sceneLightShadowAdjustment));
                        }
                    }
                }
            }
        }
    }

    private void Start ()
    {
        Light[] lights = FindObjectsOfType(typeof(Light)) as Light[];
        foreach (Light light in lights)
        {
            // Skip lights that are on preserved objects
            if (light.transform.GetParent<DontDestroyOnLoad>() == null)
                m_sceneLights.Add(new LevelLight () { Light = light, Intensity = light.intensity });
        }

        // The bases are captured before the first apply because the setter multiplies these stored
        // colours rather than the current render settings.
        m_ambientLight = RenderSettings.ambientLight;
        m_fogColor = RenderSettings.fogColor;
        SceneLightScale = m_sceneLightScale;

        SetRimTexture();
    }

    public void AddTransitionModel (Model a_model)
    {
        // Only renderers that were casting shadows are recorded, so ResetTransitionModels turns
        // shadows back on just for those.
        IEnumerable<Renderer> renderers = a_model.GetComponentsInChildren<Renderer>().Where((Renderer r) => { return r.castShadows; });
        foreach (Renderer r in renderers)
        {
            r.castShadows = false;
            m_transitionModelRenderers.Add(r);
        }
    }

    public void ResetTransitionModels ()
    {
        for (int i = 0; i < m_transitionModelRenderers.Count; ++i)
            m_transitionModelRenderers[i].castShadows = true;

        m_transitionModelRenderers.Clear();
    }

    public void EaseSceneLights (ITransition a_transition, float a_startProgress, float a_time, AnimationCurve a_lightScale)
    {
        // Stopping every coroutine on this component leaves only the new ease driving the scale.
        StopAllCoroutines();

        StartCoroutine(DoEaseSceneLights(a_transition, a_startProgress, a_time, a_lightScale));
    }

    private IEnumerator DoEaseSceneLights (ITransition a_transition, float a_startProgress, float a_time, AnimationCurve a_lightScale)
    {
        // The ease begins part-way through. For example, a_time 2 with a_startProgress 0.5 starts
        // at t 0.5 and runs about one more second. With a_time 0 the loop never runs and only the
        // final value is set.
        float time = a_startProgress * a_time;

        while ((!a_transition.Skip) && (time < a_time))
        {
            float t = time / a_time;
            SceneLightScale = a_lightScale.Evaluate(t);

            yield return null;

            time += Time.deltaTime;
        }

        // The curve's end value is applied whether the ease ran its full time or the transition
        // was skipped.
        SceneLightScale = a_lightScale.Evaluate(1.0f);
    }

    private void SetRimTexture ()
    {
        if (m_rimTexture != null)
            Shader.SetGlobalTexture("_RimTex", m_rimTexture);
        // The colour is set even when no rim texture is assigned, in which case the shader keeps
        // its existing global texture.
        Shader.SetGlobalColor ("_RimColor", m_rimColor);
    }
}
