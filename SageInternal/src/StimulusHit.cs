using UnityEngine;

public class StimulusHit : Stimulus
{
    private CombatEffectHit m_effect;

    private Vector3 m_direction;

    private float m_time;

    private bool m_blocked;

    private bool m_blockBreaker;

    public CombatEffectHit Effect { get { return m_effect; } }

    public Vector3 Direction { get { return m_direction; } }

    public float Time { get { return m_time; } }

    public bool Blocked { get { return m_blocked; } }

    public bool BlockBreaker { get { return m_blockBreaker; } }

    // Calculates the angle of the hit effect based on an orientation transform
    public float CalculateAngle(Transform a_transform)
    {
        Vector3 direction = m_direction;
        // Flattened so height does not affect the angle; a purely vertical direction becomes zero.
        direction.y = 0f;
        direction.Normalize();
        Quaternion rotation = Quaternion.identity;
        // Left and Right hits turn the direction 90° about Y; every other HitDirection keeps it
        // unchanged.
        switch (m_effect.Direction)
        {
            case HitDirection.Left:
                rotation = Quaternion.Euler(0f, 90f, 0f);
                break;
            case HitDirection.Right:
                rotation = Quaternion.Euler(0f, -90f, 0f);
                break;
        }
        direction = rotation * direction;
        // Measured from the back vector: 0 when the hit travels against the facing, 180 when along
        // it. The sign below makes the range -180..180.
        float angle = Vector3.Angle(-a_transform.forward, direction);
        if (Vector3.Dot(a_transform.right, direction) < 0f)
        {
            angle = -angle;
        }
        return angle;
    }

    // The hit effect, its direction, and whether it was blocked or breaks blocks.
    // The time is taken when the stimulus is created.
    public StimulusHit(CombatEffectHit a_effect, Vector3 a_direction, bool a_blocked, bool a_blockBreaker)
    {
        m_effect = a_effect;
        m_direction = a_direction;
        // Captured at construction, not at delivery.
        m_time = UnityEngine.Time.time;
        m_blocked = a_blocked;
        m_blockBreaker = a_blockBreaker;
    }
}
