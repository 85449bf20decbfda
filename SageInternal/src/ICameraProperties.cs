/*
 * Read-only set of camera settings: placement, distance, listener distance, field of view, and
 * grouped parameters for depth of field, bloom and height fog. Each effect group has its own flag
 * (HasDoF, HasBloom, HasFog), which a consumer can check to see whether that group's values apply.
 */
using UnityEngine;

public interface ICameraProperties
{
    Vector3 Position { get; }
    Quaternion Rotation { get; }
    Vector2 Distance { get; }
    float ListenerDistance { get; }
    float FOV { get; }

    bool HasDoF { get; }

    //BaseDepthOfField
    float DoFFocalSize { get; }
    float DoFFocalStartCurve { get; }
    float DoFFocalEndCurve { get; }
    float DoFBlurSpread { get; }
    float DoFBlurForegroundSize { get; }

    // DepthOfFieldScatter
    float DoFBokehIntensity { get; }
    float DoFBokehThresholdLuminance { get; }
    float DoFBokehThresholdContrast { get; }
    float DoFBokehScale { get; }

    bool HasBloom { get; }

    // BloomAndFlares (VS only)
    float BloomIntensity { get; }
    float BloomThreshold { get; }
    float BloomBlurSpread { get; }

    // Bloom (Unity Pro only)
    float BloomUseAlphaMask { get; }

    bool HasFog { get; }

    float FogStartDistance { get; }
    float FogGlobalDensity { get; }
    float FogHeightScale { get; }
    float FogHeight { get; }
    Color FogGlobalFogColor { get; }
}
