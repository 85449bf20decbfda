/*
 * Exit that starts the first time a player-team targetable enters its trigger. It activates the
 * listed objects and triggers an animation on the animator. When the animator reports that state
 * has exited, it marks itself complete and calls OnComplete with itself.
 */
using UnityEngine;
using System.Collections;

public class TrapExit : MonoBehaviour
{
    public delegate void TrapExitDelegate( TrapExit a_exit );

    [SerializeField]
    private GameObject[] m_enableOnComplete;

    [SerializeField]
    private SageController m_animator;
    [SerializeField]
    private string m_animation;

    private TrapExitDelegate m_onComplete;
    private bool m_isComplete;
    private bool m_isStarted;

    public TrapExitDelegate OnComplete
    {
        get { return m_onComplete; }
        set { m_onComplete = value; }
    }

    public bool IsComplete
    {
        get { return m_isComplete; }
    }

	private void OnTriggerEnter(Collider a_other)
	{
        Targetable target = TargetUtils.GetTargetable( a_other );
        // m_isStarted latches on the first qualifying entry, so later entries never start the
        // sequence again.
        if( !m_isStarted && target != null && target.Team == TeamType.Player )
        {
            m_isStarted = true;
            StartCoroutine( Complete() );
        }
	}

    private void OnAnimationExit()
    {
        m_isComplete = true;
    }

    private IEnumerator Complete()
    {
        int length = m_enableOnComplete.Length;
        for( int index = 0; index < length; ++index )
        {
            m_enableOnComplete[ index ].SetActive( true );
        }

        m_animator.SendMessage( "Trigger", m_animation );
        m_animator.SetStateExitedDelegate( "Default", m_animation, new SageStateExitedDelegate( OnAnimationExit ) );
        // Polls each frame until OnAnimationExit sets the flag.
        while( !m_isComplete )
        {
            yield return null;
        }

        // OnComplete may be unset; the exit still counts as complete.
        if( m_onComplete != null )
        {
            m_onComplete( this );
        }
    }
}
