/*
 * Slides the container's panel into view whenever its card container shows a card, and slides it
 * back out once a set time passes with no new card. Each shown card restarts the countdown, and
 * showing and hiding use separate tween times.
 */
using UnityEngine;

[RequireComponent(typeof(CardContainer))]
public class HudHideContainer : MonoBehaviour 
{
    [SerializeField]
    private float m_duration;
    [SerializeField]
    TranslateTweenLocal m_tween;
    [SerializeField]
    private float m_showTime;
    [SerializeField]
    private float m_hideTime;

    private float m_timer;
    private bool m_isShowing;

    void Start()
    {
        GetComponent<CardContainer>().OnCardShownEvent += OnCardShown;
    }

    private void OnCardShown(Card a_card)
    {
        m_tween.TweenTime = m_showTime;
        m_tween.Show(0.0f);
        m_timer = m_duration;
        m_isShowing = true;
    }

    // Update is called once per frame
    void Update()
    {
        // The hide runs once, on the first frame after the timer has run out while the panel is
        // still showing.
        if(m_timer > 0.0f)
        {
            m_timer -= Time.deltaTime;
        }
        else if(m_isShowing)
        {
            m_tween.TweenTime = m_hideTime;
            m_tween.Hide();
            m_isShowing = false;
        }
    }

}
