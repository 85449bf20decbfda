/// <summary>
/// While applied, any card-shown event sets a flag, ignoring which card was shown. Once the flag is
/// set, every later combat completion deals this modifier's Card from its current container into
/// its discard deck.
/// </summary>
public class BurnAfterUseInCombatMetaModifier : MetaModifier
{
	private bool m_hasBeenUsed = false;

	public override void Apply()
	{
		Card.OnCardShown += OnCardShown;
		Encounter.OnCombatComplete += OnCombatComplete;
	}

	public override void Revert()
	{
		Card.OnCardShown -= OnCardShown;
		Encounter.OnCombatComplete -= OnCombatComplete;
	}

	private void OnCardShown(Card a_card)
	{
		m_hasBeenUsed = true;
	}

	private void OnCombatComplete()
	{
		if(m_hasBeenUsed)
		{
			CardManager.Instance.DealCard(Card.Container, DeckManager.Instance.GetDiscardDeck(Card), Card);
		}
	}
}
