/*
 * Keeps the hermit guarding while it creeps slowly along a navmesh path toward the player,
 * reacting to noises reported by ActionHermitNoises. Begin subscribes to that running action,
 * triggers the listen animation, clears the controller's target and forces a block over
 * m_blockAngle, then UpdateTarget computes a path to the player and reschedules itself every
 * m_targetUpdateInterval seconds with Invoke. Each Process call turns toward the current path
 * corner and moves forward only once within a degree of facing it, feeding MoveSpeed and turn
 * triggers to the animator. Trigger, run, attack and hit noises post a "ranged" order; Complete
 * unsubscribes, resets blocking and cancels the pending update.
 */
using UnityEngine;

public class ActionHermitListen : Action
{
    //--------------
    // Serialized //
    //--------------

    [SerializeField]
    private float m_targetUpdateInterval = 3.0f;

    [SerializeField]
    private float m_moveSpeedScale = 0.1f;

    /// <summary>
    /// Degrees per second; at 30 and a 0.02 second frame the hermit turns 0.6 degrees per frame.
    /// </summary>
    [SerializeField]
    private float m_rotationRate = 30.0f;

    /// <summary>
    /// Degrees of signed turn that must accumulate before a turn animation is requested.
    /// </summary>
    [SerializeField]
    private float m_turnAnimationThreshold = 10.0f;

    /// <summary>
    /// Minimum seconds between two turn animation triggers.
    /// </summary>
    [SerializeField]
    private float m_turnAnimationDelay = 1.0f;

    [SerializeField]
    private float m_blockAngle = 240.0f;

    [SerializeField]
    private string m_animation = "Listen";

    //-------------
    // Variables //
    //-------------

    private NavMeshPath m_navMeshPath = new NavMeshPath();

    /// <summary>
    /// Index of the corner being walked toward; set to 1 because corner 0 is the path's start.
    /// </summary>
    private int m_pathIndex;
    /// <summary>
    /// Signed sum of the remaining turn angle over consecutive frames, negative for turns to the
    /// left.
    /// </summary>
    private float m_accumulatedTurn;
    /// <summary>
    /// Time of the last turn trigger; resetting it to zero lets the next turn trigger fire without
    /// waiting.
    /// </summary>
    private float m_lastTurnTime;

    //------------
    // Accessors //
    //------------

    private HermitController Controller
    {
        get { return Actor.GetComponent<HermitController>(); }
    }

    private SageController Animator
    {
        get { return Controller.Model.Animator; }
    }

    private Targetable Targetable
    {
        get { return Actor.GetComponent<Targetable>(); }
    }

    private NavMeshAgent NavMeshAgent
    {
        get { return Actor.GetComponent<NavMeshAgent>(); }
    }

    //--------------
    // MonoBehaviour //
    //--------------

    private void OnDrawGizmosSelected()
    {
        if (IsRunning)
        {
            Gizmos.matrix = Matrix4x4.identity;
            Gizmos.color = Color.yellow;

            // Draws only while the action runs, one line per pair of consecutive corners.
            for (int i = 1; i < m_navMeshPath.corners.Length; ++i)
            {
                Gizmos.DrawLine(m_navMeshPath.corners[i - 1], m_navMeshPath.corners[i]);
            }
        }
    }

    //----------
    // Action //
    //----------

    public override bool Begin()
    {
        if (!base.Begin())
        {
            return false;
        }

        // Requires ActionHermitNoises to be running on the same actor; the result is used without
        // a null check.
        ActionHermitNoises hermitNoises = Actor.GetRunningAction<ActionHermitNoises>();
        hermitNoises.OnNoise += OnNoise;

        SageController animator = Animator;
        if (animator != null)
        {
            animator.SendMessage("Trigger", m_animation);
        }

        HermitController controller = Controller;
        controller.Target = null;
        controller.BlockAngle = m_blockAngle;
        controller.ForceBlock = true;

        UpdateTarget();

        return true;
    }

    public override bool Process()
    {
        if (!base.Process())
        {
            return false;
        }

        float animationMoveSpeed = 0.0f;
        float animationTurnAngle = 0.0f;

        // Movement only happens on a complete path with corners left to reach.
        if (m_navMeshPath.status == NavMeshPathStatus.PathComplete && m_pathIndex < m_navMeshPath.corners.Length)
        {
            NavMeshAgent agent = NavMeshAgent;

            Transform transform = agent.transform;
            Vector3 targetPosition = m_navMeshPath.corners[m_pathIndex];

            Vector3 delta = targetPosition - transform.position;
            delta.y = 0.0f;
            float distance = delta.magnitude;

            Quaternion targetRotation = Quaternion.LookRotation(delta.normalized);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, m_rotationRate * Time.deltaTime);

            // The angle still remaining after this frame's rotation decides whether to keep
            // turning or to walk.
            float rotationAngle = Quaternion.Angle(transform.rotation, targetRotation);

            if (rotationAngle > 1.0f)
            {
                // The up component of forward cross target-forward is negative when the target
                // lies to the left, making the angle negative.
                bool countersteer = Vector3.Dot(Vector3.up, Vector3.Cross(transform.forward, targetRotation * Vector3.forward).normalized) < 0.0f;
                if (countersteer)
                {
                    rotationAngle = -rotationAngle;
                }

                // A change of turn direction restarts the accumulation; Mathf.Sign treats zero as
                // positive.
                if (Mathf.Sign(rotationAngle) != Mathf.Sign(m_accumulatedTurn))
                {
                    m_accumulatedTurn = 0.0f;
                    m_lastTurnTime = 0.0f;
                }

                m_accumulatedTurn += rotationAngle;

                if (Mathf.Abs(m_accumulatedTurn) >= m_turnAnimationThreshold)
                {
                    // For example, with threshold 10 an accumulated 23 becomes 3 and this frame's
                    // remaining angle is passed on as the turn animation angle.
                    m_accumulatedTurn %= m_turnAnimationThreshold;
                    animationTurnAngle = rotationAngle;
                }
            }
            else
            {
                m_accumulatedTurn = 0.0f;
                m_lastTurnTime = 0.0f;

                float speed = Controller.CalculateMoveSpeed() * m_moveSpeedScale * Time.deltaTime;
                // A step that reaches the corner moves on to the next one, and the move below is
                // clamped so it never overshoots.
                if (speed >= distance)
                {
                    ++m_pathIndex;
                }

                agent.Move(transform.forward * Mathf.Min(speed, distance));

                // For example, 0.05 left with a 0.1 step gives 0.5, slowing the walk animation
                // near a corner; anything farther gives 1.
                animationMoveSpeed = Mathf.Min(distance / speed, 1.0f);
            }
        }

        SageController animator = Animator;
        animator.SetFloat("MoveSpeed", animationMoveSpeed);

        // A turn animation fires only when a threshold was crossed this frame and the delay since
        // the last trigger has passed.
        if (animationTurnAngle != 0.0f && Time.time - m_lastTurnTime > m_turnAnimationDelay)
        {
            animator.SendMessage("Trigger", animationTurnAngle > 0.0f ? "TurnRight" : "TurnLeft");
            m_lastTurnTime = Time.time;
        }

        return true;
    }

    public override void Complete()
    {
        ActionHermitNoises hermitNoises = Actor.GetRunningAction<ActionHermitNoises>();
        hermitNoises.OnNoise -= OnNoise;

        HermitController controller = Controller;
        controller.BlockAngle = 0.0f;
        controller.ForceBlock = false;

        // Cancels the self-rescheduling UpdateTarget, which otherwise never stops.
        CancelInvoke();

        base.Complete();
    }

    private void UpdateTarget()
    {
        // Rescheduled first, so the chain continues every interval until Complete calls
        // CancelInvoke.
        Invoke("UpdateTarget", m_targetUpdateInterval);

        Vector3 targetPosition = PlayerController.Instance.transform.position;

        NavMeshAgent.CalculatePath(targetPosition, m_navMeshPath);
        m_pathIndex = 1;
    }

    private void OnNoise(Noise a_noise, Vector3 a_position)
    {
        switch (a_noise)
        {
            case Noise.Breakable: { } break;
            // Breakable and walk noises are ignored, these four post a ranged order, and any other
            // value throws.
            case Noise.Trigger: case Noise.Run: case Noise.Attack: case Noise.Hit: { Actor.PostStimulus(new StimulusOrder("ranged")); } break;
            case Noise.Walk: { } break;
            default: { throw new System.NotSupportedException(); }
        }
    }
}
