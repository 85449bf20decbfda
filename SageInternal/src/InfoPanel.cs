/*
 * Fills the card details panel from a card: title, stat, gold value scaled by a cost multiplier,
 * description, and for equipment cards the art and trait list. A null card clears every field.
 * Update then sets the art material's _Fill property to zero once the texture's draw call and
 * dynamic material exist.
 */
using UnityEngine;

public class InfoPanel : MonoBehaviour
{
	public Transition Transition
	{
		get { return m_transition; }
	}

	public void SetInfo(Card a_card, float a_costMultiplier)
	{
		if (a_card != null)
		{
			UIUtils.SetLabelText(m_title, a_card.Title);

			// The stat name is formatted with an empty argument and trimmed, leaving only the
			// label text.
			m_statTitle.text = UIUtils.GetString(a_card.StatName, new object[]{ string.Empty }).Trim();
			m_statValue.text = a_card.Stat;

			UIUtils.SetLabelText(m_costTitle, "CARD_VALUE");
			// A zero multiplier keeps the raw value; any other multiplier rounds up, so value 15
			// with 0.5 gives 8.
			int cost = a_costMultiplier != 0.0f ? Mathf.CeilToInt((float)a_card.Value*a_costMultiplier) : a_card.Value;
			m_costValue.text = UIUtils.GetString("STAT_GOLD", cost);

            // Default to clearing the Traits field. Equipment cards will be given traits.
            m_traits.text = string.Empty;

            EquipmentCard equipmentCard = a_card as EquipmentCard;
			if (equipmentCard != null)
			{
				// Only equipment cards show art; all other cards clear it.
				m_cardArt.material = a_card.CardArt;

				// Populate the Traits field if there are traits to display.
				string traitString = equipmentCard.TraitString;
				if( !string.IsNullOrEmpty(traitString) )
                {
                    m_traits.text = UIUtils.GetString("MENU_TRAITS_LIST") + " " + traitString;
				}
			}
			else
			{
				m_cardArt.material = null;
			}

			ModifierCard modifierCard = a_card as ModifierCard;
			// Curses relabel the value as a cost, overriding the CARD_VALUE title set above.
			if (modifierCard != null && modifierCard.Type == ModifierCard.ModifierType.Curse)
			{
				UIUtils.SetLabelText(m_costTitle, "CARD_COST");
			}

			// Flags the art for the fill reset in Update, which waits until a draw call and
			// dynamic material exist.
			m_materialIsDirty = true;

			m_description.text = a_card.LocalisedDescription;
		}
		else
		{
            Clear();   
		}
	}

    /// <summary>
    /// Virtual so subclasses can clear extra fields; the cost title label is left unchanged.
    /// </summary>
    protected virtual void Clear()
    {
        m_title.text = string.Empty;

        m_statTitle.text = string.Empty;
        m_statValue.text = string.Empty;

        m_costValue.text = string.Empty;

        m_description.text = string.Empty;

        m_cardArt.material = null;

        m_traits.text = string.Empty;
    }

	private void Update()
	{
		// Each check guards a rendering object that may not exist yet, and the material must have
		// a _Fill property.
		if (m_materialIsDirty && m_cardArt.drawCall != null && m_cardArt.drawCall.dynamicMaterial != null && m_cardArt.drawCall.dynamicMaterial.HasProperty("_Fill"))
		{
			m_cardArt.drawCall.dynamicMaterial.SetFloat("_Fill", 0.0f);
		}
	}

	[SerializeField]
	private Transition m_transition;
	[SerializeField]
	private UILabel m_title;
	[SerializeField]
	private UILabel m_statTitle;
	[SerializeField]
	private UILabel m_statValue;
	[SerializeField]
	private UILabel m_costTitle;
    [SerializeField]
    protected UILabel m_costValue;
	[SerializeField]
	private UILabel m_description;
	[SerializeField]
	private UITexture m_cardArt;
    [SerializeField]
    private UILabel m_traits;

	private bool m_materialIsDirty;
	private Color m_cacheColor;
}
