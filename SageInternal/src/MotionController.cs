/*
 * Moves its object from the pose captured in SetTarget to a target pose over a duration, driven
 * each frame by a coroutine started on enable. Step turns elapsed Game.RealTime into an eased
 * fraction and asks CalculatePosition, CalculateRotation and CalculateScale for the pose at that
 * fraction. An optional flight path from CardManager adds curve offsets along axes built by
 * GetAxes. The target may be local to a parent, which is re-read every frame. Motion ends when the
 * fraction reaches 1 or on Skip, which snaps to the end, or Cancel, which stops in place.
 */
using System.Collections;
using UnityEngine;

public class MotionController : MonoBehaviour
{
    [SerializeField]
    private bool m_debug;

    /// <summary>
    /// Cached by SetTarget and UpdateTarget; Step uses it only while moving, which only SetTarget
    /// turns on.
    /// </summary>
    private Transform m_transform;
    /// <summary>
    /// When set, m_toPosition and m_toRotation are local to this transform.
    /// </summary>
    private Transform m_parent;

    /// <summary>
    /// The start values are the world pose captured when a move begins; the end position is local
    /// to m_parent when one is set.
    /// </summary>
    private Vector3 m_fromPosition, m_toPosition;
    private Quaternion m_fromRotation, m_toRotation;
    private Vector3 m_fromScale, m_toScale;

    private CardManager.CardFlightPath m_flightPath;

    private float m_duration;
    /// <summary>
    /// The Game.RealTime value at the start of the move, subtracted in Step to get elapsed time.
    /// </summary>
    private float m_time;
    private bool m_isMoving;

    /// <summary>
    /// The end point at t = 1, including any flight path offsets and the parent's current
    /// transform.
    /// </summary>
    public Vector3 ToPosition { get { return CalculatePosition(1f); } }
    public bool IsMoving { get { return m_isMoving; } }

    private void OnEnable()
    {
        StartCoroutine(DoUpdate());
    }

    private void OnDisable()
    {
        StopCoroutine("DoUpdate");
    }

    private IEnumerator DoUpdate()
    {
        while (true)
        {
            Step();
            yield return null;
        }
       
    }
    private void Step()
    {
        if (m_isMoving)
        {
            // A zero or negative duration gives t = 1 at once; otherwise the linear fraction is
            // eased by a quarter sine, so a linear 0.5 becomes about 0.707, fast at the start and
            // slow at the end.
            float timer = Game.RealTime - m_time;
            float t = m_duration > 0f ? Mathf.Clamp01(timer / m_duration) : 1f;
            t = Mathf.Sin(t * Mathf.PI * 0.5f);
            m_transform.position = CalculatePosition(t);
            m_transform.rotation = CalculateRotation(t);
            m_transform.localScale = CalculateScale(t);

            // Clearing the parent here means a later ToPosition treats m_toPosition as a world
            // point.
            if (t == 1f)
            {
                m_isMoving = false;
                m_parent = null;
                m_flightPath = null;
            }
        }
    }

    /// <summary>
    /// In the editor, while the object is selected, draws the straight line, the start axes and the
    /// path sampled in 10 linear steps, with short rotation ticks at each sample.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (m_isMoving)
        {
            Vector3 endPoint = m_toPosition;

            if (m_parent != null)
            {
                endPoint = m_parent.TransformPoint(endPoint);
            }

            Gizmos.color = Color.white;
            Gizmos.DrawLine(m_fromPosition, endPoint);

            Vector3 forward = (endPoint - m_fromPosition).normalized;
            Vector3 right, up;
            GetAxes(ref forward, out right, out up);

            Gizmos.color = Color.blue;
            Gizmos.DrawLine(m_fromPosition, m_fromPosition + forward);

            Gizmos.color = Color.red;
            Gizmos.DrawLine(m_fromPosition, m_fromPosition + right);

            Gizmos.color = Color.green;
            Gizmos.DrawLine(m_fromPosition, m_fromPosition + up);

            const int segments = 10;

            for (int i = 0; i < segments; i++)
            {
                float t1 = (float)i / segments;
                float t2 = (float)(i + 1) / segments;

                Vector3 p1 = CalculatePosition(t1);
                Vector3 p2 = CalculatePosition(t2);

                Gizmos.color = Color.yellow;
                Gizmos.DrawLine(p1, p2);

                Quaternion rot = CalculateRotation(t2);
                Vector3 rotForward = rot * Vector3.forward;
                Vector3 rotRight = rot * Vector3.right;
                Vector3 rotUp = rot * Vector3.up;

                Gizmos.color = Color.cyan;
                Gizmos.DrawLine(p2, p2 + (rotForward * 0.2f));

                Gizmos.color = Color.grey;
                Gizmos.DrawLine(p2, p2 + (rotUp * 0.2f));

                Gizmos.color = Color.magenta;
                Gizmos.DrawLine(p2, p2 + (rotRight * 0.2f));
            }
        }
    }

    /// <summary>
    /// A zero duration makes Step use t = 1, so this snaps to the end pose and finishes, but only
    /// if a move is in progress.
    /// </summary>
    public void Skip()
    {
        m_duration = 0;
        Step();
    }

    /// <summary>
    /// Stops without touching the transform, so the object stays at its current partial pose.
    /// </summary>
    public void Cancel()
    {
        m_isMoving = false;
        m_parent = null;
        m_flightPath = null;
    }

    /// <summary>
    /// Captures the current world pose as the start, sets the pose for t = 0 (or for t = 1 when the
    /// duration is zero) at once, and starts the move.
    /// </summary>
    public void SetTarget(Transform a_parent, Vector3 a_position, Quaternion a_rotation, Vector3 a_scale, Vector3 a_fromWorldScale, float a_time, string a_flightPath = "")
    {
        m_transform = transform;
        m_parent = a_parent;

        m_fromPosition = m_transform.position;
        m_fromRotation = m_transform.rotation;
        // Divides the given world scale by the current lossyScale on each axis; for example,
        // (2,2,2) over (4,4,4) gives (0.5,0.5,0.5).
        m_fromScale = new Vector3(a_fromWorldScale.x / m_transform.lossyScale.x, a_fromWorldScale.y / m_transform.lossyScale.y, a_fromWorldScale.z / m_transform.lossyScale.z);

        m_toPosition = a_position;
        m_toRotation = a_rotation;
        m_toScale = a_scale;

        m_duration = a_time;
        m_time = Game.RealTime;
        m_flightPath = CardManager.Instance.GetCardFlightPath(a_flightPath);

        // With zero duration the object is placed at the end pose now, and the next Step finishes
        // the move.
        float t = m_duration > 0f ? 0f : 1f;

        m_transform.position = CalculatePosition(t);
        m_transform.rotation = CalculateRotation(t);
        m_transform.localScale = CalculateScale(t);

        m_isMoving = true;
    }

    /// <summary>
    /// Like SetTarget, but keeps the current flight path and leaves m_isMoving as it is, so it
    /// retargets a move in progress from the current pose and restarts its timer; on a finished
    /// move it only sets the pose.
    /// </summary>
    public void UpdateTarget(Transform a_parent, Vector3 a_position, Quaternion a_rotation, Vector3 a_scale, Vector3 a_fromWorldScale, float a_time)
    {
        m_transform = transform;
        m_parent = a_parent;

        m_fromPosition = m_transform.position;
        m_fromRotation = m_transform.rotation;
        m_fromScale = new Vector3(a_fromWorldScale.x / m_transform.lossyScale.x, a_fromWorldScale.y / m_transform.lossyScale.y, a_fromWorldScale.z / m_transform.lossyScale.z);

        m_toPosition = a_position;
        m_toRotation = a_rotation;
        m_toScale = a_scale;

        m_duration = a_time;
        m_time = Game.RealTime;

        float t = m_duration > 0f ? 0f : 1f;

        m_transform.position = CalculatePosition(t);
        m_transform.rotation = CalculateRotation(t);
        m_transform.localScale = CalculateScale(t);
    }

    /// <summary>
    /// Yields each frame until the move ends, for use inside another coroutine.
    /// </summary>
    public IEnumerator WaitForAnimation()
    {
        while (m_isMoving)
            yield return null;
    }

    #region Calculation
    private Vector3 CalculatePosition(float a_t)
    {
        Vector3 endPoint = m_toPosition;

        if (m_parent != null)
        {
            endPoint = m_parent.TransformPoint(endPoint);
        }

        Vector3 pos = Vector3.Lerp(m_fromPosition, endPoint, a_t);

        // Curves are evaluated at the same eased fraction and added in world units; a Y curve
        // worth 0.5 at the midpoint lifts that point 0.5 along the up axis.
        if (m_flightPath != null && (m_flightPath.X != null || m_flightPath.Y != null || m_flightPath.Z != null))
        {
            // The axes are rebuilt on each call because the end point can move with the parent.
            Vector3 forward = (endPoint - m_fromPosition).normalized;
            Vector3 right, up;
            GetAxes(ref forward, out right, out up);

            if (m_flightPath.X != null)
            {
                pos += right * m_flightPath.X.Evaluate(a_t);
            }

            if (m_flightPath.Y != null)
            {
                pos += up * m_flightPath.Y.Evaluate(a_t);
            }

            if (m_flightPath.Z != null)
            {
                pos += forward * m_flightPath.Z.Evaluate(a_t);
            }

        }

        return pos;
    }

    private Quaternion CalculateRotation(float a_t)
    {
        Quaternion targetRot = m_toRotation;

        if (m_parent != null)
        {
            // With a parent, the target rotation is combined as parent rotation times the given
            // rotation.
            targetRot = m_parent.rotation * targetRot;
        }

        Quaternion rot = Quaternion.Slerp(m_fromRotation, targetRot, a_t);

        if (m_flightPath != null && (m_flightPath.Pitch != null || m_flightPath.Yaw != null || m_flightPath.Roll != null))
        {

            // The axes come from the start rotation, AngleAxis takes degrees, and multiplying on
            // the left applies each turn about those world-space axes after the slerp.
            Vector3 forward = m_fromRotation * Vector3.forward;
            Vector3 right = m_fromRotation * Vector3.right;
            Vector3 up = m_fromRotation * Vector3.up;

            if (m_flightPath.Pitch != null)
            {
                rot = Quaternion.AngleAxis(m_flightPath.Pitch.Evaluate(a_t), right) * rot;
            }

            if (m_flightPath.Yaw != null)
            {
                rot = Quaternion.AngleAxis(m_flightPath.Yaw.Evaluate(a_t), up) * rot;
            }

            if (m_flightPath.Roll != null)
            {
                rot = Quaternion.AngleAxis(m_flightPath.Roll.Evaluate(a_t), forward) * rot;
            }

        }

        return rot;
    }

    private Vector3 CalculateScale(float a_t)
    {
        Vector3 scale = Vector3.Lerp(m_fromScale, m_toScale, a_t);

        return scale;
    }

    #endregion
    /// <summary>
    /// Forward is passed by ref because world-axis mode replaces it; otherwise right is up ×
    /// forward and up is forward × right, and a zero forward (start equals end) makes all axes
    /// zero, so offsets vanish.
    /// </summary>
    private void GetAxes(ref Vector3 a_forward, out Vector3 a_right, out Vector3 a_up)
    {
        if (m_flightPath != null && m_flightPath.UseWorldAxes)
        {
            a_forward = Vector3.forward;
            a_right = Vector3.right;
            a_up = Vector3.up;
        }
        else
        {
            a_right = Vector3.Cross(Vector3.up, a_forward).normalized;

            // Cross product is undefined if Up is parallel to the forward direction. Use alternative if so.
            if (a_right.magnitude == 0)
            {
                // The fallback used when forward points straight up or down.
                a_right = Vector3.Cross(Vector3.forward, a_forward).normalized;
            }

            a_up = Vector3.Cross(a_forward, a_right).normalized;
        }
    }
}
