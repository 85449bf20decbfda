/*
 * Shows a decal that optionally snaps to a yaw-only rotation when it starts. It then stays fully
 * opaque for m_duration seconds and fades its material alpha linearly to zero over m_fadeTime
 * seconds. IsVisible is true from the start of Start until the fade completes.
 */
using System;
using System.Collections;
using UnityEngine;

public class Decal : MonoBehaviour
{
    [SerializeField] private Renderer m_renderer;
    [SerializeField] private Orientation m_orientation;
    private bool m_isVisible;

    [SerializeField] private float m_duration = 2.0f;
    [SerializeField] private float m_fadeTime = 1.0f;

    public enum Orientation
    {
        Default,
        WorldUp
    }

    public bool IsVisible
    {
        get { return m_isVisible; }
    }

    private IEnumerator Start()
    {
        switch (m_orientation)
        {
            default:
                throw new NotSupportedException();

            case Orientation.Default:
                break;

            case Orientation.WorldUp:
                // Keeps only the yaw, so the decal lies level whatever pitch or roll it was
                // spawned with.
                transform.eulerAngles = new Vector3(0.0f, transform.eulerAngles.y, 0.0f);
                break;
        }

        // Renderer.material gives this renderer its own material instance, so fading it does not
        // change other objects that share the material.
        var material = m_renderer.material;
        var color = material.color;

        m_isVisible = true;

        var time = Time.time;
        while (Time.time - time < m_duration)
        {
            yield return null;
        }

        time = Time.time;
        while (Time.time - time < m_fadeTime)
        {
            // a runs from 1 down to 0; with m_fadeTime 1, a quarter of a second into the fade the
            // alpha is 75% of the original.
            var a = 1.0f - (Time.time - time) / m_fadeTime;
            material.color = new Color(color.r, color.g, color.b, color.a * a);
            yield return null;
        }

        // The loop exits before a reaches 0, so the alpha is set to exactly zero here.
        material.color = new Color(color.r, color.g, color.b, 0.0f);
        m_isVisible = false;
    }
}
