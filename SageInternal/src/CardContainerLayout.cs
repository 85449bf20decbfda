/*
 * Base layout that maps a card and its container's card list to a local target position, rotation
 * and scale. By default cards sit on a straight line stepping m_cardSpacing per index, share one
 * rotation (turned over on z for flipped cards when m_obeyCardFlip is set) and share one scale.
 * Subclasses override these getters and the selection, add and remove hooks, which do nothing
 * here.
 */
using UnityEngine;

public class CardContainerLayout : MonoBehaviour
{
    [SerializeField]
    protected UnityEngine.Vector3 m_rotation;

    [SerializeField]
    protected UnityEngine.Vector3 m_cardSpacing;

    [SerializeField]
    private bool m_obeyCardFlip;

    [SerializeField]
    protected UnityEngine.Vector3 m_cardScale = UnityEngine.Vector3.one;

    public UnityEngine.Vector3 CardSpacing
    {
        get
        {
            return m_cardSpacing;
        }
    }

    public bool ObeyCardFlip
    {
        get
        {
            return m_obeyCardFlip;
        }
    }

    public virtual UnityEngine.Vector3 GetCardTargetPosition(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        // Spacing (1,0,0) and index 3 gives (3,0,0); a card not in the list gets index -1 and sits
        // one step before the first.
        return m_cardSpacing * a_cards.IndexOf(a_card);
    }

    public virtual UnityEngine.Quaternion GetCardTargetRotation(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        if (m_obeyCardFlip && a_card.Flipped)
            return Quaternion.Euler(m_rotation - new UnityEngine.Vector3(0f, 0f, 180f));
        return Quaternion.Euler(m_rotation);
    }

    public virtual UnityEngine.Vector3 GetCardTargetScale(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        return m_cardScale;
    }

    public virtual void OnCardSelected(Card a_card, System.Collections.Generic.List<Card> a_cards, bool a_selected)
    {
    }

    /// <summary>
    /// a_index is the card's position in a_cards, which subclasses keeping per-index data rely on.
    /// </summary>
    public virtual void OnCardAdded(Card a_card, int a_index, System.Collections.Generic.List<Card> a_cards)
    {
    }

    public virtual void OnCardRemoved(Card a_card, int a_index, System.Collections.Generic.List<Card> a_cards)
    {
    }
}
