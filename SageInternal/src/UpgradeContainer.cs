/// <summary>
/// Repositions all held cards right after each card is added.
/// </summary>
public class UpgradeContainer : CardContainer
{
	public override void AddCard(Card a_card, int a_index, string a_flightPath)
	{
		base.AddCard(a_card, a_index, a_flightPath);

		RepositionCards();
	}
}
