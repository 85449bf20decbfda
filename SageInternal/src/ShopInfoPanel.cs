/*
 * Info panel for the shop menu that shows the selected stock card, whether it can be afforded, and
 * a confirmation prompt. Each time its menu starts showing, it subscribes to the Shop's selection,
 * click and transaction events. A selection sets the action label and the cost colour, a click
 * fills and shows the confirmation, and a finished transaction hides it.
 */
using UnityEngine;

public class ShopInfoPanel : InfoPanel
{
	[SerializeField]
	private Menu m_menu;
	[SerializeField]
	private Transition m_confirmationTransition;

	[SerializeField]
	private GameObject m_action;
	[SerializeField]
	private UILabel m_actionLabel;
	[SerializeField]
	private GameObject m_insufficient;
	[SerializeField]
	private Color m_validColour;
	[SerializeField]
	private Color m_invalidColour;

	[SerializeField]
	private UILabel m_confirmationLabel;

	private void Awake()
	{
		m_menu.OnTransitionStart += OnMenuTransitionStart;
	}

	private void OnMenuTransitionStart(Menu a_menu, bool a_isShowing)
	{
		if(a_isShowing)
		{
			Shop shop = Shop.Instance;
			if(shop != null)
			{
				shop.OnStockCardSelected += OnStockCardSelected;
				shop.OnStockItemClicked += OnStockItemClicked;
				shop.OnTransactionComplete += OnTransactionComplete;
			}
		}
	}

	private void OnStockCardSelected(Card a_card, Shop.Stock a_stock, float a_costMuliplier)
	{
		// All buy-type stocks share the MENU_NAV_BUY action label. RemoveCurses gets the same
		// affordability check with a different label, and SellItems skips the check.
		switch(a_stock)
		{
		case Shop.Stock.BuyItems:
		case Shop.Stock.BuyBlessings:
		case Shop.Stock.BuyFood:
		case Shop.Stock.HealWounds:
			SetBuyCard(a_card, a_costMuliplier, "MENU_NAV_BUY");
			break;

		case Shop.Stock.RemoveCurses:
			SetBuyCard(a_card, a_costMuliplier, "MENU_NAV_REMOVE");
			break;

		case Shop.Stock.SellItems:
			SetSellCard(a_card, a_costMuliplier);
			break;

		default:
			break;
		}
	}

	private void OnStockItemClicked(Card a_card, Shop.Stock a_stock, float a_costMultiplier)
	{
		// Stays empty for any stock not listed, and then the confirmation is neither filled nor
		// shown.
		string confirmationText = string.Empty;

		switch(a_stock)
		{
		case Shop.Stock.BuyItems:
			confirmationText = UIUtils.GetString("SHOP_BUY_PROMPT", Localization.Localize(a_card.Title), a_card.Value);
			break;
			
		case Shop.Stock.SellItems:
			confirmationText = UIUtils.GetString("SHOP_SELL_PROMPT", Localization.Localize(a_card.Title), a_card.Value);
			break;
			
		case Shop.Stock.RemoveCurses:
			confirmationText = UIUtils.GetString("SHOP_REMOVE_PROMPT", Localization.Localize(a_card.Title), a_card.Value);
			break;

		case Shop.Stock.HealWounds:
			confirmationText = UIUtils.GetString("SHOP_BUY_PROMPT", Localization.Localize(a_card.Title), a_card.Value);
			break;

		case Shop.Stock.BuyFood:
			confirmationText = UIUtils.GetString("SHOP_BUY_PROMPT", Localization.Localize(a_card.Title), a_card.Value);
			break;
			
		case Shop.Stock.BuyBlessings:
			confirmationText = UIUtils.GetString("SHOP_BUY_PROMPT", Localization.Localize(a_card.Title), a_card.Value);
			break;
			
		default:
			break;
		}

		if(string.IsNullOrEmpty(confirmationText) == false)
		{
			m_confirmationLabel.text = confirmationText;
			m_confirmationTransition.SetAutoShow();
		}
	}

	private void OnTransactionComplete(Card a_card)
	{
		m_confirmationTransition.SetAutoHide();
	}

	public void SetBuyCard(Card a_card, float a_buyValueMultiplier, string a_actionString)
	{
		if(a_card != null)
		{
			SetInfo(a_card, a_buyValueMultiplier);
			// Affordability uses the same multiplier passed to SetInfo. When the card can't be
			// afforded, the action prompt is replaced by the m_insufficient object and the cost is
			// tinted with the invalid colour.
			if(a_card.CanBuy(a_buyValueMultiplier))
			{
				m_insufficient.SetActive(false);
				m_action.SetActive(true);
				UIUtils.SetLabelText(m_actionLabel, a_actionString);
				m_costValue.color = m_validColour;	
			}
			else
			{
				m_insufficient.SetActive(true);
				m_action.SetActive(false);
				m_costValue.color = m_invalidColour;
			}
		}
		else
		{
			// A null card empties the panel through Clear rather than leaving the previous card
			// shown.
			Clear();
		}
	}

	/// <summary>
	/// Selling needs no funds, so the action and the valid colour are always shown for a non-null
	/// card.
	/// </summary>
	public void SetSellCard(Card a_card, float a_sellValueMultiplier)
	{
		if(a_card != null)
		{
			SetInfo(a_card, a_sellValueMultiplier);
			m_insufficient.SetActive(false);
			m_action.SetActive(true);
			UIUtils.SetLabelText(m_actionLabel, "MENU_NAV_SELL");
			m_costValue.color = m_validColour;
		}
		else
		{
			Clear();
		}
	}

	/// <summary>
	/// Extends the base reset by also hiding both the action prompt and the m_insufficient object.
	/// </summary>
	protected override void Clear()
	{
		base.Clear();
		m_action.SetActive(false);
		m_insufficient.SetActive(false);
	}

	/// <summary>
	/// Only the null test matters: any non-null string, even an empty one, shows the confirmation,
	/// and the string itself is not written to the label.
	/// </summary>
	public void ShowConfirmation(string a_string)
	{
		if(a_string != null)
		{
			m_confirmationTransition.SetAutoShow();
		}
		else
		{
			m_confirmationTransition.SetAutoHide();
		}
	}
}
