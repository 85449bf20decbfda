/// <summary>
/// Holds the player's modifier cards and turns each card's arrival or departure into applied or
/// reverted effects. Init builds the player's starting modifiers into this hand from new card data
/// that carries only each card's id. Each card that lands here runs ApplyModifier and then raises
/// OnModifierCardAdded. Each removal raises OnModifierCardRemoved and then runs RevertModifier.
/// Setting BlockModifierEffects suppresses both the effects and the events, so cards can move in
/// and out without touching modifier state.
/// </summary>
public class ModifierHand : Hand
{
	#region Member Variables
    private bool m_blockModifierEffects;
    #endregion

    #region Properties
	public bool BlockModifierEffects { set { m_blockModifierEffects = value; } }
    #endregion

	#region Events
	public OnCardAddRemoveHandler OnModifierCardAdded;
	public OnCardAddRemoveHandler OnModifierCardRemoved;
	#endregion

    #region Public Functions
	public void Init()
	{
		foreach (Card card in Player.Instance.StartingModifiers)
		{
			CardManager.Instance.BuildCard(new Domain.Model.Data.CardData(card.CardData.Id), this as CardContainer, true);
		}
	}
    #endregion

    #region Private Functions
    protected override void OnCardAdded(Card a_card)
	{
		base.OnCardAdded(a_card);

		if (!m_blockModifierEffects)
		{
			ApplyModifier(a_card);

			if (OnModifierCardAdded != null)
			{
				OnModifierCardAdded(a_card);
			}
		}
	}

	protected override void OnCardRemoved(Card a_card)
    {
		base.OnCardRemoved(a_card);

		// Listeners are told of the removal before the revert runs, so the modifier's effect is
		// still in place when they react.
		if (!m_blockModifierEffects)
		{
			if (OnModifierCardRemoved != null)
			{
				OnModifierCardRemoved(a_card);
			}

			RevertModifier(a_card);
		}
    }

	public void ApplyModifier(Card a_card)
	{
		ModifierCard modifier = a_card as ModifierCard;

		if (modifier.ModiferPrefab != null)
		{
			// Only modifiers with a prefab are registered in the player's modifier data. Meta
			// modifiers are applied either way, and RevertModifier undoes both steps under the
			// same check.
			Modifiers.Add(Player.Instance.ModifiersData, modifier);
		}

		foreach (MetaModifier meta in modifier.MetaModifiers)
		{
			meta.Apply();
		}
	}

	public void RevertModifier(Card a_card)
	{
		ModifierCard modifier = a_card as ModifierCard;

		if (modifier.ModiferPrefab != null)
		{
			Modifiers.Remove(Player.Instance.ModifiersData, modifier);
		}

		foreach (MetaModifier meta in modifier.MetaModifiers)
		{
			meta.Revert();
		}
	}
	#endregion
}
