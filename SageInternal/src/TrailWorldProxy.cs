/*
 * Takes a TrailWorldSpace from the pool on enable, copies this proxy's shape, colour and fade
 * settings onto it, and makes it follow this transform. On disable, or when emit is set to false,
 * it detaches the trail and lets it fade and destroy itself.
 */
using UnityEngine;

public class TrailWorldProxy : MonoBehaviour
{
    public TrailWorldSpace trailPrefab;
    public Material material;
    public Color startColor = Color.white;
    public Color endColor = Color.black;
    public AnimationCurve alphaCurve = AnimationCurve.Linear(0.0f, 0.5f, 1.0f, 0.0f);
    public Vector3 pointA = Vector3.zero;
    public Vector3 pointB = Vector3.up;
    public float fadeTime = 0.25f;

    private TrailWorldSpace trail;

    /// <summary>
    /// True while a pooled trail is held and still has a transform to follow.
    /// </summary>
    public bool IsActive
    {
        get { return trail && trail.ParentTransform; }
    }

    public bool emit
    {
        set
        {
            // Setting true does nothing; a trail is only started by enabling the object.
            if (!value)
            {
                trail.ParentTransform = null;
                trail.FadeAndDestroy();
            }
        }
    }

    private void OnEnable()
    {
        trail = PoolManager.Instance[trailPrefab].Get() as TrailWorldSpace;

        trail.pointA = pointA;
        trail.pointB = pointB;
        trail.fadeTime = fadeTime;
        trail.startColor = startColor;
        trail.endColor = endColor;
        trail.alphaCurve = alphaCurve;
        // TrailWorldSpace samples new points only while ParentTransform is set, so this assignment
        // starts the trail.
        trail.ParentTransform = transform;
        trail.renderer.material = material;
    }

    private void OnDisable()
    {
        if (IsActive)
        {
            trail.ParentTransform = null;
            trail.FadeAndDestroy();
        }
    }
}
