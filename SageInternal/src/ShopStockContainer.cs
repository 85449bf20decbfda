/// <summary>
/// Passes selection, click and cancel on stock cards to the Shop singleton. Awake runs base.Awake
/// first and then installs click and cancel handlers that send each card to Shop.
/// </summary>
public class ShopStockContainer : CardContainer
{
    #region Framework Functions
    protected override void Awake()
    {
        base.Awake();

        m_cardClickAction = (Card c) => { OnCardClick(c); };
        m_cardCancelAction = (Card c) => { OnCardCancel(c); };
    }
    #endregion

    #region Events
    protected override void OnCardSelected(Card a_card, bool a_selected)
    {
        base.OnCardSelected(a_card, a_selected);

        Shop.Instance.OnStockCardSelect(a_card, a_selected);
    }
    #endregion

    #region Private Functions
    private void OnCardClick(Card a_card)
    {
        Shop.Instance.OnStockCardClick(a_card);
    }

    private void OnCardCancel(Card a_card)
    {
        Shop.Instance.OnStockCardCancel(a_card);
    }
    #endregion
}
