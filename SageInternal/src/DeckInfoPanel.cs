/*
 * Shows a deck builder mode's title, its card count against the limit and a sufficiency status on
 * three labels, colouring the counter and status with one of two serialized colours; a null mode
 * blanks all three labels.
 */
using UnityEngine;

public class DeckInfoPanel : MonoBehaviour
{
    [SerializeField]
    private UILabel m_title;

    [SerializeField]
    private UILabel m_counter;

    [SerializeField]
    private UILabel m_status;

    [SerializeField]
    private Color m_fullColour;

    [SerializeField]
    private Color m_emptyColour;

    [SerializeField]
    private Color m_spriteColour;

    // Methods
    public void Refresh(DeckBuilderMode a_mode)
    {
        if (a_mode != null )
        {
            // get info from builder mode...
            UIUtils.SetLabelText( m_title, a_mode.TitleText );
            int count = a_mode.CardCount;
            int limit = a_mode.CardLimit;
            // Both flags must be false for the deck to count as sufficient and get the full
            // colour.
            bool suff = !a_mode.IsInsufficient && !a_mode.IsOverflowing;

            // update ui...
            Color colour = ( suff ) ? this.m_fullColour : this.m_emptyColour;
            m_counter.color = colour;
            // A count of 12 with a limit of 30 shows as "12/30".
            m_counter.text = count.ToString() + "/" + limit.ToString();
            m_status.color = colour;
            UIUtils.SetLabelText( m_status,(suff) ? "DECK_BUILDER_SUFFICIENT" : "DECK_BUILDER_INSUFFICIENT" );
        }
        else
        {
            m_title.text = string.Empty;
            m_counter.text = string.Empty;
            m_status.text = string.Empty;
        }
    }
}
