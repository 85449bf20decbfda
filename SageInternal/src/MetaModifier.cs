/*
 * Base for card effects: subclasses hook game events in Apply and unhook them in Revert.
 */
using UnityEngine;

public abstract class MetaModifier : MonoBehaviour
{
    private Card m_card = null;
    /// <summary>
    /// Looked up from the parent transform and kept once found; OnTrigger plays the card's effects
    /// only when there is one.
    /// </summary>
    public Card Card { get { if (m_card == null) m_card = ObjectUtils.GetParent<Card>(transform.parent); return m_card; } }

    public abstract void Apply();

    public abstract void Revert();

    public void OnTrigger()
    {
        Debug.Log(this + " triggered", gameObject);
        if (Card)
        {
            Card.PlayShowEffects();
        }
    }
}
