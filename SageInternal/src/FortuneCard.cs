using Domain.Model;
using Domain.Model.Data;
using UnityEngine;

/// <summary>
/// Supply or pain card whose event results are applied when it is activated.
/// </summary>
public class FortuneCard : Card
{
	/// <summary>
	/// The type of fortune.
	/// </summary>
	public enum FortuneType
	{
		Supply,
		Pain
	}

	#region Persistent Fields
	[SerializeField]
    private FortuneType m_type;
	[SerializeField]
	private string m_subTitle;
	[SerializeField]
	private string m_category;
	#endregion

	#region Fields
	/// <summary>
	/// Discards on activate by default; setting this to false keeps the card where it is.
	/// </summary>
	private bool m_discardOnActivate = true;
	#endregion

	#region Accessors
	/// <summary>
	/// Gets the value string.
	/// </summary>
	/// <value>The value string.</value>
	public override string ValueString { get { return UIUtils.GetString("STAT_VALUE", Value); } }

	/// <summary>
	/// Gets the type of the card.
	/// </summary>
	/// <value>The type of the card.</value>
	public override CardType CardType { get { return m_type == FortuneType.Supply ? CardType.Supply : CardType.Pain; } }

	/// <summary>
	/// Gets a value indicating whether this <see cref="FortuneCard"/> use event results.
	/// </summary>
	/// <value><c>true</c> if use event results; otherwise, <c>false</c>.</value>
	public override bool UseEventResults { get { return true; } }

	/// <summary>
	/// Sets a value indicating whether this <see cref="FortuneCard"/>
	/// discard on activate.
	/// </summary>
	/// <value><c>true</c> if discard on activate; otherwise, <c>false</c>.</value>
	public bool DiscardOnActivate { set { m_discardOnActivate = value; } }

	/// <summary>
	/// Gets the type.
	/// </summary>
	/// <value>The type.</value>
	public FortuneType Type { get { return m_type; } set { m_type = value; } }

	/// <summary>
	/// Gets the sub title.
	/// </summary>
	/// <value>The sub title.</value>
	public string SubTitle { get { return m_subTitle; } set { m_subTitle = value; } }

	/// <summary>
	/// Gets the category.
	/// </summary>
	/// <value>The category.</value>
	public string Category { get { return m_category; } set { m_category = value; } }
	#endregion

	#region Public Methods
	/// <summary>
	/// Determines whether this instance is supply card the specified a_card.
	/// </summary>
	/// <returns><c>true</c> if this instance is supply card the specified a_card; otherwise, <c>false</c>.</returns>
	/// <param name="a_card">Card.</param>
	public static bool IsSupplyCard(Card a_card)
	{
		return a_card is FortuneCard && (a_card as FortuneCard).Type == FortuneType.Supply;
	}

	/// <summary>
	/// Determines whether this instance is Pain card the specified a_card.
	/// </summary>
	/// <returns><c>true</c> if this instance is Pain card the specified a_card; otherwise, <c>false</c>.</returns>
	/// <param name="a_card">Card.</param>
	public static bool IsPainCard(Card a_card)
	{
		return a_card is FortuneCard && (a_card as FortuneCard).Type == FortuneType.Pain;
	}

	/// <summary>
	/// Build the specified card.
	/// </summary>
	/// <param name="a_cardData">A card data.</param>
	public override void Build(CardData a_cardData, bool a_use2D)
	{
		base.Build(a_cardData, a_use2D);

		FortuneCardTemplate cardTemplate = m_cardTemplate as FortuneCardTemplate;
		if (cardTemplate != null) {
			cardTemplate.FortuneArt = CardManager.Instance.GetFrontMaterial(this);
			cardTemplate.SubTitle = m_subTitle;
			cardTemplate.Description = Description;
		}
	}

	/// <summary>
	/// Activate this instance.
	/// </summary>
	public override void Activate()
	{
		if (m_discardOnActivate) {
			// The card is dealt to discard before its results apply, so those results run with the
			// card already moving out of its container.
			CardManager.Instance.DealCard(Container, DeckManager.Instance.GetDiscardDeck(this), this);
		}
		
		foreach (EncounterEventResult result in EventResults) {
			result.Apply();
		}
		
		base.Activate();
	}
	#endregion Public Methods
}
