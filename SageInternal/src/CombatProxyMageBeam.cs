/*
 * Renders and drives one growing beam segment. It is a flat strip mesh plus a capsule trigger that
 * extend from the object's origin toward a local-space endpoint over m_growTime, spawning an
 * effect prefab every m_effectSpacing along the way. CombatProxyMageBeams creates and engages it,
 * receives target contacts through Apply, and is told through RemoveBeam when the beam is
 * destroyed. Targets entering before growth completes are queued and applied once growth reaches
 * 1. After m_life seconds, or once the owner's Apply has returned true, the beam expires, fades
 * out over m_fadeOut, and destroys itself once fully faded and without child effects.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(CapsuleCollider))]
public class CombatProxyMageBeam : MonoBehaviour
{
    [SerializeField]
    private float m_meshWidth = 0.3f;

    [SerializeField]
    private float m_spacing = 0.4f;

    [SerializeField]
    private float m_effectSpacing = 0.5f;

    [SerializeField]
    EffectController m_effectPrefab;

    [SerializeField]
    float m_fadeOut = 1.0f;

    CombatProxyMageBeams m_beams;
    /// <summary>
    /// The endpoint in local space; CombatProxyMageBeams passes Vector3.forward times the distance.
    /// </summary>
    Vector3 m_target;
    /// <summary>
    /// Stays null while the beam is active. Expire sets it, which switches Update to fading and
    /// makes the trigger callbacks ignore contacts.
    /// </summary>
    float? m_expireTime = null;
    float m_life;
    float m_growTime;
    /// <summary>
    /// The Time.time at Engage; both growth and lifetime are measured from it.
    /// </summary>
    float m_time;
    /// <summary>
    /// The number of effects spawned so far. SetProgress only adds effects beyond this count and
    /// never removes any.
    /// </summary>
    int m_effectCount;
    /// <summary>
    /// Targets that touched the beam during growth; they are removed again if they leave before
    /// growth completes.
    /// </summary>
    List<Targetable> m_delayedActivationTargets = new List<Targetable>();
    bool m_pendingDisengage = false;

    public float Spacing
    {
        get { return m_spacing; }
    }

    CapsuleCollider Collider
    {
        get { return GetComponent<CapsuleCollider>(); }
    }

    /// <summary>
    /// MeshFilter.mesh returns this renderer's own mesh instance, which SetProgress rebuilds and
    /// SetFade recolors.
    /// </summary>
    Mesh Mesh
    {
        get { return GetComponent<MeshFilter>().mesh; }
    }

    private void Update()
    {
        if (m_expireTime != null)
        {
            // For example, with m_fadeOut 1 and 0.25 s since expiry, the fade is 0.25 and the
            // middle vertices have alpha 0.75.
            float fadeFactor = Mathf.Clamp01((Time.time - (float)m_expireTime) / m_fadeOut);
            SetFade(fadeFactor);

            // childCount includes the effect instances parented in SetProgress, so the beam waits
            // for them to be gone as well.
            if (fadeFactor == 1.0f && transform.childCount == 0)
            {
                Disengage();
            }

            return;
        }

        // For example, with a grow time of 0.5 and 0.2 s since Engage, the progress is 0.4.
        float growProgress = Mathf.Clamp01((Time.time - m_time) / m_growTime);
        SetProgress(growProgress); 

        // The exact comparison works because Clamp01 returns exactly 1 for any elapsed time at or
        // past m_growTime.
        if (m_delayedActivationTargets.Count > 0 && growProgress == 1.0f)
        {
            foreach (Targetable targetable in m_delayedActivationTargets)
            {
                Apply(targetable);
            }
            m_delayedActivationTargets.Clear();
        }

        // m_life counts from Engage, so it includes the grow time.
        if (m_pendingDisengage || (Time.time - m_time) > m_life)
        {
            Expire();
        }
    }

    private void OnTriggerEnter(Collider a_other)
    {
        if (m_expireTime != null)
        {
            return;
        }

        Targetable targetable = TargetUtils.GetTargetable(a_other);
        if (targetable != null)
        {
            // Contacts that arrive exactly at the grow time are queued and are applied on the next
            // Update, when the progress is 1.
            if ((Time.time - m_time) > m_growTime)
            {
                Apply(targetable);
            }
            else
            {
                m_delayedActivationTargets.Add(targetable);
            }
        }
    }

    private void OnTriggerExit(Collider a_other)
    {
        if (m_expireTime != null)
        {
            return;
        }

        Targetable targetable = TargetUtils.GetTargetable(a_other);
        if (targetable != null)
        {
            m_delayedActivationTargets.Remove(targetable);
        }
    }

    /// <summary>
    /// Must run before the first Update: it stores the owner needed by Apply and Disengage and
    /// starts the grow timer. SetProgress(0) builds a zero-length mesh and collider.
    /// </summary>
    public void Engage(CombatProxyMageBeams a_beams, Vector3 a_target, float a_life, float a_growTime)
    {
        m_beams = a_beams;
        m_target = a_target;
        m_life = a_life;
        m_growTime = a_growTime;

        m_time = Time.time;

        InitMesh();
        SetProgress(0.0f);
    }

    /// <summary>
    /// Removes itself from the owner first; that can make the owner Disengage when this was its
    /// last beam. It then destroys its own GameObject.
    /// </summary>
    public void Disengage()
    {
        m_beams.RemoveBeam(this);
        m_beams = null;
        m_delayedActivationTargets.Clear();
        m_pendingDisengage = false;
        m_expireTime = null;

        ObjectUtils.Destroy(gameObject);
    }

    /// <summary>
    /// Buffers reused on every rebuild; SetFade rewrites only the colors.
    /// </summary>
    private Vector3[] m_meshVertices = new Vector3[8];
    private Color[] m_meshColors = new Color[8];
    private Vector2[] m_meshUVs = new Vector2[8];
    private int[] m_meshIndices = new int[18];

    /// <summary>
    /// Builds six triangles that form three quads along the strip: vertices 0–3 at the start, 2–5
    /// in the middle and 4–7 at the tip.
    /// </summary>
    private void InitMesh()
    {
        m_meshIndices[0] = 0;
        m_meshIndices[1] = 1;
        m_meshIndices[2] = 2;

        m_meshIndices[3] = 1;
        m_meshIndices[4] = 3;
        m_meshIndices[5] = 2;

        m_meshIndices[6] = 2;
        m_meshIndices[7] = 3;
        m_meshIndices[8] = 4;

        m_meshIndices[9] = 3;
        m_meshIndices[10] = 5;
        m_meshIndices[11] = 4;

        m_meshIndices[12] = 4;
        m_meshIndices[13] = 5;
        m_meshIndices[14] = 6;

        m_meshIndices[15] = 5;
        m_meshIndices[16] = 7;
        m_meshIndices[17] = 6;
    }

    private void Apply(Targetable a_target)
    {
        // The flag latches: once the owner applies effects to any target, the beam expires on its
        // next Update.
        m_pendingDisengage |= m_beams.Apply(a_target);
    }

    private void SetProgress(float a_progress)
    {
        // Example: with a target 5 units away, a_progress 0.5 and spacing 0.5, the length is 2.5,
        // so 5 effects exist, at depths 0.5 through 2.5.
        float toTarget = m_target.magnitude;
        float progress = toTarget * a_progress;
        int effectCount = Mathf.CeilToInt(progress / m_effectSpacing);
        while (effectCount > m_effectCount)
        {
            // The depth comes from the spawn index, so effects stay evenly spaced however many
            // appear in one frame.
            float depth = (++m_effectCount) * m_effectSpacing;
            
            EffectController effect = ObjectUtils.Instantiate<EffectController>(m_effectPrefab, transform);
            effect.transform.localPosition = Vector3.forward * depth;
            // Keeps only the yaw of the spawned effect's world rotation, levelling it.
            effect.transform.rotation = Quaternion.Euler(0.0f, effect.transform.rotation.eulerAngles.y, 0.0f);
        }

        CapsuleCollider collider = Collider;
        // The capsule spans the current length and is centred halfway along it.
        collider.height = progress;
        collider.center = m_target * (a_progress * 0.5f);

        Mesh mesh = Mesh;
        mesh.Clear();

        // V1--V3---V5
        //  |   |   |
        // V0--V2---V4
        Vector3 v4 = m_target * a_progress;
        Vector3 v0 = Vector3.zero;
        // v2 ends the fade-in segment at half the width, capped at half the full target length; v5
        // sits the same distance back from the tip. With width 0.3 and a target 5 away at full
        // progress, v2.z is 0.15, v5.z is 4.85 and the tip is at 5.
        Vector3 v2 = Vector3.forward * (Mathf.Min(m_meshWidth, m_target.magnitude) * 0.5f);
        Vector3 v5 = v4 - v2;
        Vector3 v1 = v4;

        float uvV0 = 0.0f;
        float uvV1 = 0.0f;
        float uvV2 = 1.0f;
        float uvV3 = 1.0f;
        // V runs as a fraction of the current length. In the same example uvV1 is 0.03 and uvV2 is
        // 0.97. The guard avoids dividing by zero at zero length.
        if (v1.z > 0.0f)
        {
            uvV1 = v2.z / v1.z;
            uvV2 = v5.z / v1.z;
        }

        Vector3 offLeft = Vector3.left * (m_meshWidth * 0.5f);
        Vector3 offRight = Vector3.right * (m_meshWidth * 0.5f);

        m_meshVertices[0] = v0 + offLeft;
        m_meshVertices[1] = v0 + offRight;
        m_meshVertices[2] = v2 + offLeft;
        m_meshVertices[3] = v2 + offRight;
        m_meshVertices[4] = v5 + offLeft;
        m_meshVertices[5] = v5 + offRight;
        m_meshVertices[6] = v1 + offLeft;
        m_meshVertices[7] = v1 + offRight;

        // Both end rows are transparent, so the strip fades in and out over its end segments.
        m_meshColors[0] = new Color(1, 1, 1, 0);
        m_meshColors[1] = new Color(1, 1, 1, 0);
        m_meshColors[2] = Color.white;
        m_meshColors[3] = Color.white;
        m_meshColors[4] = Color.white;
        m_meshColors[5] = Color.white;
        m_meshColors[6] = new Color(1, 1, 1, 0);
        m_meshColors[7] = new Color(1, 1, 1, 0);

        m_meshUVs[0] = new Vector2(0.0f, uvV0);
        m_meshUVs[1] = new Vector2(1.0f, uvV0);
        m_meshUVs[2] = new Vector2(0.0f, uvV1);
        m_meshUVs[3] = new Vector2(1.0f, uvV1);
        m_meshUVs[4] = new Vector2(0.0f, uvV2);
        m_meshUVs[5] = new Vector2(1.0f, uvV2);
        m_meshUVs[6] = new Vector2(0.0f, uvV3);
        m_meshUVs[7] = new Vector2(1.0f, uvV3);

        mesh.vertices = m_meshVertices;
        mesh.colors = m_meshColors;
        mesh.uv = m_meshUVs;
        mesh.triangles = m_meshIndices;
    }

    /// <summary>
    /// Maps a_progress 0 to 1 onto the alpha of the middle vertices, from 1 down to 0; the end
    /// vertices stay transparent.
    /// </summary>
    private void SetFade(float a_progress)
    {
        Color newColor = new Color(1, 1, 1, 1.0f-a_progress);
        m_meshColors[0] = new Color(1, 1, 1, 0);
        m_meshColors[1] = new Color(1, 1, 1, 0);
        m_meshColors[2] = newColor;
        m_meshColors[3] = newColor;
        m_meshColors[4] = newColor;
        m_meshColors[5] = newColor;
        m_meshColors[6] = new Color(1, 1, 1, 0);
        m_meshColors[7] = new Color(1, 1, 1, 0);

        Mesh mesh = Mesh;
        mesh.colors = m_meshColors;
    }

    private void Expire()
    {
        // The timestamp starts the fade in Update; the trigger callbacks stop reacting from here
        // on.
        m_expireTime = Time.time;
        EffectUtils.Stop(this);
    }
}
