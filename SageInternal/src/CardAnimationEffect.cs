/*
 * Plays a named clip once on the parent card's template animation, optionally holding the card in
 * front for the clip's length, then sets a flag that controllers poll.
 */
using UnityEngine;
using System.Collections;

public class CardAnimationEffect : MonoBehaviour
{
    [SerializeField]
    private string m_animation;

    [SerializeField]
    private bool m_bringToFront;

    private bool m_isDone = false;

    public bool IsDone
    {
        get
        {
            return m_isDone;
        }
    }

    private Card Card
    {
        get
        {
            return ObjectUtils.GetParent<Card>(transform);
        }
    }

    private IEnumerator Start()
    {
        Card card = Card;

        if ( m_bringToFront )
            card.Container.BringToFrontStart(card);

        Animation animation = card.CardTemplate.Animation;
        animation.Play(m_animation);
        // Waits the clip's full length in scaled time; IsDone stays false until then.
        yield return new WaitForSeconds(animation[m_animation].length);

        if( m_bringToFront )
            card.Container.BringToFrontStop(card);

        m_isDone = true;
    }
}
