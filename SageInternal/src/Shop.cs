/*
 * Runs a shop encounter as cards moved between containers. Init builds one menu card per stock
 * type listed in the encounter data. Clicking a menu card calls ShowStock, which moves the menu
 * aside and deals that stock's cards into the stock container. Clicking a stock card zooms it,
 * with a confirm action only when the trade is allowed; confirming changes the player's gold and
 * then either reselects within the stock or returns to the menu through ShowMenu. m_stock records
 * which stock is open, and the Select*, Hide* and hook calls all dispatch on it. The static hooks
 * let other code adjust prices, sale gold and react to purchases and sales.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Shop : MonoBehaviour
{
    /// <summary>
    /// Pairs a card shown in the sell stock with the container it was dealt from, so HideSellItems
    /// can deal each unsold card back to where it came from.
    /// </summary>
    public struct Item
	{
		public Card Card;
		public CardContainer Container;
	}
    
    /// <summary>
    /// None (-1) marks that the menu is shown and no stock is open; the other values are what Init,
    /// ShowStock, ShowMenu and SelectStock switch on, and any of those switches throws
    /// NotSupportedException on None.
    /// </summary>
    public enum Stock
    {
		None = -1,
		BuyItems,
        SellItems,
        RemoveCurses,
        HealWounds,
        BuyFood,
        BuyBlessings
    }
    
    public delegate void ShopDelegate(Card a_card);
    /// <summary>
    /// Receives the card, the open stock and a price multiplier: OnStockCardSelect passes the buy
    /// or sell multiplier, while SelectStock always passes 1.
    /// </summary>
    public delegate void ShopStockDelegate(Card a_card, Stock a_stock, float a_costMuliplier);
    /// <summary>
    /// Passed by ref so each subscriber can change the value in place; with several subscribers
    /// each one sees the value left by the one before.
    /// </summary>
    public delegate void ModifyValueDelegate(ref float a_value);
    public delegate void ModifyGoldDelegate(ref int a_gold);

    [SerializeField]
    private ShopSettings m_shopSettings = null;

    [SerializeField]
    private Transform m_cameraTransform = null;
    [SerializeField]
    private Transform m_targetTransform = null;

    [SerializeField]
    private CardContainer m_menuContainer = null;
    [SerializeField]
    private CardContainer m_selectContainer = null;
    [SerializeField]
    private CardContainer m_stockContainer = null;
    /// <summary>
    /// Staging container: new cards are built here before being dealt elsewhere, and cards from the
    /// stock types that are bought go here when hidden; ShowMenu clears it.
    /// </summary>
    [SerializeField]
    private CardContainer m_hiddenContainer = null;
    /// <summary>
    /// Holds the menu cards other than the one at the menu layout's SelectionIndex while a stock is
    /// open; ShowMenu deals them back.
    /// </summary>
    [SerializeField]
    private CardContainer m_menuPileContainer = null;

    /// <summary>
    /// When set, the next Update clears it and repositions the stock cards once.
    /// </summary>
    public bool m_debug;

    /// <summary>
    /// Written by ShowStock and reset to None by ShowMenu after the Hide* dispatch, which still
    /// needs the old value.
    /// </summary>
    private Stock m_stock = Stock.None;
    /// <summary>
    /// Filled only by ShowSellItems, emptied from the end by HideSellItems, and shortened by one
    /// entry for each sold card, so it stays as long as the stock container during a sell session.
    /// </summary>
    private List<Item> m_items = new List<Item>();

    /// <summary>
    /// Selling is only offered while this is 0; any other value leaves the sell zoom without a
    /// confirm action.
    /// </summary>
    public static int DisableSell;
    /// <summary>
    /// Static, so the hooks below outlive any one shop; OnDestroy resets only the instance, not the
    /// hooks.
    /// </summary>
    private static Shop m_instance;
    private static ShopDelegate m_onBuy;
    private static ShopDelegate m_onSell;
    private static ModifyValueDelegate m_modifyBuyValue;
    private static ModifyValueDelegate m_modifySellValue;
    private static ModifyGoldDelegate m_modifySaleGold;
    private ShopStockDelegate m_onStockSelected;
    private ShopStockDelegate m_onStockItemClicked;
	private ShopDelegate m_onTransactionComplete;
	/// <summary>
	/// Owned by the shop: the Selection setter destroys it before spawning a replacement or when
	/// set to null.
	/// </summary>
	private Model m_selectedModel;
	private Card m_buyItemsCard;
	private Card m_sellItemsCard;
	private Card m_removeCursesCard;
	private Card m_healWoundsCard;
	private Card m_buyFoodCard;
	private Card m_buyBlessingsCard;

    public static Shop Instance
    {
        get { return m_instance; }
    }
    public static ShopDelegate OnBuy
    {
        get { return m_onBuy; }
        set { m_onBuy = value; }
    }
    public static ShopDelegate OnSell
    {
        get { return m_onSell; }
        set { m_onSell = value; }
    }
    public static ModifyValueDelegate ModifyBuyValue
    {
        get { return m_modifyBuyValue; }
        set { m_modifyBuyValue = value; }
    }
    public static ModifyValueDelegate ModifySellValue
    {
        get { return m_modifySellValue; }
        set { m_modifySellValue = value; }
    }
    public static ModifyGoldDelegate ModifySaleGold
    {
        get { return m_modifySaleGold; }
        set { m_modifySaleGold = value; }
    }
    public ShopStockDelegate OnStockCardSelected
    {
        get { return m_onStockSelected; }
        set { m_onStockSelected = value; }
    }
    public ShopStockDelegate OnStockItemClicked
    {
        get { return m_onStockItemClicked; }
        set { m_onStockItemClicked = value; }
    }
	public ShopDelegate OnTransactionComplete
	{
		get { return m_onTransactionComplete; }
		set { m_onTransactionComplete = value; }
	}
    public Stock CurrentStock
    {
        get { return m_stock; }
    }
	public Model SelectedModel
	{
		get { return m_selectedModel; }
	}
    public ShopSettings ShopSettings
    {
        get { return m_shopSettings; }
    }
    public Transform CameraTransform
    {
        get { return m_cameraTransform; }
    }
    public Transform TargetTransform
    {
        get { return m_targetTransform; }
    }
    public CardContainer MenuContainer
    {
        get { return m_menuContainer; }
    }
    public CardContainer SelectContainer
    {
        get { return m_selectContainer; }
    }
    public CardContainer StockContainer
    {
        get { return m_stockContainer; }
    }
    /// <summary>
    /// Read fresh every time: the encounter's CostMultiplier, then adjusted by ModifyBuyValue. With
    /// CostMultiplier 1.5 and no hook, a card of Value 7 costs CeilToInt(10.5) = 11 gold.
    /// </summary>
    public float BuyValueMultiplier
    {
        get
        {
            var encounter = ShopEncounterDescriptor.Instance.ShopEncounterData;
            var value = encounter.CostMultiplier;
            if (m_modifyBuyValue != null)
            {
				m_modifyBuyValue(ref value);
            }
            return value;
        }
    }
    /// <summary>
    /// Starts at 1 and only ModifySellValue changes it. A card of Value 7 at multiplier 0.5 sells
    /// for FloorToInt(3.5) = 3 before ModifySaleGold runs.
    /// </summary>
    public float SellValueMultiplier
    {
        get
        {
            var value = 1f;
            if (m_modifySellValue != null)
            {
				m_modifySellValue(ref value);
            }
            return value;
        }
    }
	/// <summary>
	/// Write-only. It always destroys the previous 3D model first; only an EquipmentCard whose
	/// equipment has a ShopModelPrefab gets a new one, so null or any other card leaves no model
	/// shown.
	/// </summary>
	public Card Selection
	{
		set
		{
			if (m_selectedModel != null)
			{
				ObjectUtils.Destroy(m_selectedModel.gameObject);
				m_selectedModel = null;
			}

			var equipmentCard = value as EquipmentCard;
			if (equipmentCard != null)
			{
				var equipment = equipmentCard.EquipmentPrefab;
				var prefab = equipment.ShopModelPrefab;
				if (prefab != null)
				{
					m_selectedModel = Instantiate(prefab) as Model;
					m_selectedModel.gameObject.SetLayerRecursively(LayerMask.NameToLayer("3DUI"));
					var transform = m_selectedModel.transform;
					// Parenting first, then copying the prefab's local position, scale and
					// rotation, places the model relative to m_targetTransform as the prefab is
					// laid out, not at the prefab's world position.
					transform.parent = m_targetTransform;
					transform.localPosition = prefab.transform.localPosition;
					transform.localScale = prefab.transform.localScale;
					transform.localRotation = prefab.transform.localRotation;
				}
			}
		}
	}

    /// <summary>
    /// Instance is set here and cleared in OnDestroy, so it is only valid while a shop object
    /// exists.
    /// </summary>
    void Awake()
    {
        m_instance = this;
    }

    void OnDestroy()
    {
        m_instance = null;
    }

    void Update()
    {
        if (m_debug)
        {
            m_debug = false;
            m_stockContainer.RepositionCards();
        }
    }

    /// <summary>
    /// Builds menu cards in the order the encounter lists its stocks; an unlisted enum value such
    /// as None throws. A duplicate entry builds a second menu card, and the field keeps only the
    /// later one. The darken overlay is switched to shop depth here, and Complete switches it back.
    /// </summary>
    public void Init()
    {
		var encounter = ShopEncounterDescriptor.Instance.ShopEncounterData;
		foreach (var stock in encounter.Stock)
		{
			switch (stock)
			{
				case Stock.BuyItems: InitBuyItems(); break;
				case Stock.SellItems: InitSellItems(); break;
				case Stock.RemoveCurses: InitRemoveCurses(); break;
				case Stock.HealWounds: InitHealWounds(); break;
				case Stock.BuyFood: InitBuyFood(); break;
				case Stock.BuyBlessings: InitBuyBlessings(); break;
				default: throw new NotSupportedException();
			}
		}

		var layout = m_menuContainer.Layout as ShopMenuLayout;
		layout.Recalculate(m_menuContainer);

		UIManager.Instance.Darken.UseShopDepth = true;
    }

    private void InitBuyItems()
    {
		// Every Init* follows this pattern: build into the hidden container, deal to the menu, add
		// a ClickAction only when there is something to show, and always set a CancelAction that
		// asks to leave the shop.
		m_buyItemsCard = CardManager.Instance.BuildCard(m_shopSettings.BuyItemsCardPrefab, m_hiddenContainer);
    	CardManager.Instance.DealCard(m_hiddenContainer, m_menuContainer, m_buyItemsCard);
		
		var encounter = ShopEncounterDescriptor.Instance.ShopEncounterData;
		if (encounter.BuyItems.Count > 0)
		{
    		m_buyItemsCard.ClickAction = card => ShowStock(Stock.BuyItems);
		}
		m_buyItemsCard.CancelAction = card => PromptComplete();
    }

    private void InitSellItems()
    {
		m_sellItemsCard = CardManager.Instance.BuildCard(m_shopSettings.SellItemsCardPrefab, m_hiddenContainer);
    	CardManager.Instance.DealCard(m_hiddenContainer, m_menuContainer, m_sellItemsCard);

		RefreshSellCard();
    }

    private void InitRemoveCurses()
    {
		m_removeCursesCard = CardManager.Instance.BuildCard(m_shopSettings.RemoveCursesCardPrefab, m_hiddenContainer);
    	CardManager.Instance.DealCard(m_hiddenContainer, m_menuContainer, m_removeCursesCard);
		
		var modifierHand = DeckManager.Instance.PlayerModifierHand;
		// Only modifier cards of Curse type count toward enabling this menu card.
		var modifierCards = modifierHand.Cards.Where(card => (card as ModifierCard).Type == ModifierCard.ModifierType.Curse);
		if (modifierCards.Count() > 0)
		{
    		m_removeCursesCard.ClickAction = card => ShowStock(Stock.RemoveCurses);
		}
		m_removeCursesCard.CancelAction = card => PromptComplete();
    }

    private void InitHealWounds()
    {
    	m_healWoundsCard = CardManager.Instance.BuildCard(m_shopSettings.HealWoundsCardPrefab, m_hiddenContainer);
    	CardManager.Instance.DealCard(m_hiddenContainer, m_menuContainer, m_healWoundsCard);
		
		var encounter = ShopEncounterDescriptor.Instance.ShopEncounterData;
		// The card opens only when heals are offered and the player is below max health; at full
		// health it stays inert.
		if (encounter.HealWounds.Count > 0 && Player.Instance.Health < Player.Instance.MaxHealth)
		{
    		m_healWoundsCard.ClickAction = card => ShowStock(Stock.HealWounds);
		}
		m_healWoundsCard.CancelAction = card => PromptComplete();

    }
	
	private void InitBuyFood()
	{
		m_buyFoodCard = CardManager.Instance.BuildCard(m_shopSettings.BuyFoodCardPrefab, m_hiddenContainer);
    	CardManager.Instance.DealCard(m_hiddenContainer, m_menuContainer, m_buyFoodCard);
		
		var encounter = ShopEncounterDescriptor.Instance.ShopEncounterData;
		if (encounter.BuyFood.Count > 0)
		{
    		m_buyFoodCard.ClickAction = card => ShowStock(Stock.BuyFood);
		}
		m_buyFoodCard.CancelAction = card => PromptComplete();
	}

    private void InitBuyBlessings()
    {
		m_buyBlessingsCard = CardManager.Instance.BuildCard(m_shopSettings.BuyBlessingsCardPrefab, m_hiddenContainer);
    	CardManager.Instance.DealCard(m_hiddenContainer, m_menuContainer, m_buyBlessingsCard);
		
		var encounter = ShopEncounterDescriptor.Instance.ShopEncounterData;
		if (encounter.BuyBlessings.Count > 0)
		{
    		m_buyBlessingsCard.ClickAction = card => ShowStock(Stock.BuyBlessings);
		}
		m_buyBlessingsCard.CancelAction = card => PromptComplete();
    }
    
    /// <summary>
    /// Sellable cards are the equipment hand minus any card whose Id matches a default equipment
    /// card, plus the whole reserve deck. This runs at Init and after each item purchase, since
    /// buying can make the sell card usable. It only ever adds a ClickAction; the sell flow clears
    /// it itself when the stock empties.
    /// </summary>
    private void RefreshSellCard()
    {
		if (m_sellItemsCard != null)
		{
			var cards = DeckManager.Instance.PlayerEquipmentHand.Cards.Where(c => !Player.Instance.DefaultEquipment.Any(d => d.CardData.Id == c.CardData.Id)).ToList();
			cards.AddRange(DeckManager.Instance.ReserveDeck.Cards);
			if (cards.Count > 0)
			{
				m_sellItemsCard.ClickAction = card => ShowStock(Stock.SellItems);
			}
			m_sellItemsCard.CancelAction = card => PromptComplete();
		}
    }

    /// <summary>
    /// Only the Yes button gets an action, which completes the shop and pops the dialogue; No gets
    /// no action.
    /// </summary>
    private void PromptComplete()
    {
        var manager = MenuManager.Instance;
		var dialog = manager.ShowDialogue(manager.DefaultTwoButtonDialogue);
		System.Action confirmClicked = () =>
		{
			Complete();
            dialog.PopSelf();
		};
		dialog.Setup("SHOP_EXIT_PROMPT", "MENU_NAV_YES", confirmClicked, "MENU_NAV_NO");
    }

    /// <summary>
    /// Undoes the shop depth that Init turned on for the darken overlay.
    /// </summary>
    public void Complete()
    {
        ShopEncounter.Instance.Complete();
		UIManager.Instance.Darken.UseShopDepth = false;
    }

	/// <summary>
	/// Starts the delayed menu intro in DoTransition.
	/// </summary>
	public void Transition()
    {
        StartCoroutine(DoTransition());
    }

	/// <summary>
	/// A click goes through SelectStock, which dispatches on the open stock.
	/// </summary>
	public void OnStockCardClick(Card a_card)
	{
		SelectStock(a_card);
	}

	public void OnStockCardCancel(Card a_card)
	{
		ShowMenu();
	}
	
    /// <summary>
    /// Reverses ShowStock. It deals the selected card and the piled cards back in ascending
    /// LastContainer.Index order, clears the hidden container, then runs the open stock's Hide*.
    /// Because of that dispatch, m_stock must not be None here, or it throws. Last, it pops the
    /// shop menu only if it is on top, reselects the menu card at the layout's SelectionIndex, and
    /// removes any 3D model.
    /// </summary>
    private void ShowMenu()
    {
		var cards = new List<Card>(m_selectContainer.Cards);
		cards.AddRange(m_menuPileContainer.Cards);
		cards = cards.OrderBy(c => c.LastContainer.Index).ToList();
		foreach (var card in cards)
		{
			CardManager.Instance.DealCard(card.Container, m_menuContainer, card);
		}
		
		// The clear comes before Hide*, so the stock cards that Hide* moves into the hidden
		// container stay there until the next ShowMenu clears them.
		m_hiddenContainer.Clear();
		switch (m_stock)
		{
			case Stock.BuyItems: HideBuyItems(); break;
			case Stock.SellItems: HideSellItems(); break;
			case Stock.RemoveCurses: HideRemoveCurses(); break;
			case Stock.HealWounds: HideHealWounds(); break;
			case Stock.BuyFood: HideBuyFood(); break;
			case Stock.BuyBlessings: HideBuyBlessings(); break;
			default: throw new NotSupportedException();
		}
        m_stock = Stock.None;
		
		var manager = MenuManager.Instance;
		var menu = manager.ShopMenu;
		if (manager.CurrentMenu(menu.Priority) == menu)
		{
			manager.Pop(menu.Priority);
		}

		animation.Play("shop_select_to_menu");
		
		var layout = m_menuContainer.Layout as ShopMenuLayout;
		var initialSelectionIndex = layout.SelectionIndex;
		// Reselects the menu card at the layout's SelectionIndex, the one ShowStock moved to the
		// select container, so focus returns to the option that was opened.
		m_menuContainer.SelectableGroup.InitialSelection = m_menuContainer.SelectableGroup.Selectables[initialSelectionIndex];
		UISelectionManager.Instance.SetSelectableGroup(m_menuContainer.SelectableGroup);
		Selection = null;
    }

	/// <summary>
	/// Empties the menu from the top: only the card whose index equals the layout's SelectionIndex
	/// goes to the select container, and the rest go to the pile. With 4 cards and SelectionIndex
	/// 1, the cards at indices 3 and 2 go to the pile, index 1 to select, and index 0 to the pile.
	/// </summary>
	private void ShowStock(Stock a_stock)
	{
		while (m_menuContainer.Cards.Count > 0)
		{
			var card = m_menuContainer.TopCard;
			if ((m_menuContainer.Layout as ShopMenuLayout).SelectionIndex == m_menuContainer.Cards.Count - 1)
			{
				CardManager.Instance.DealCard(m_menuContainer, m_selectContainer, card);
			}
			else
			{
				CardManager.Instance.DealCard(m_menuContainer, m_menuPileContainer, card);
			}
		}
		
		// The flight path and add duration are saved here and restored after Show* has dealt its
		// cards, so the 0.5 second duration and any path set by a Show* apply only to this deal.
		var startFlightPath = m_stockContainer.CardPositionFlightPath;
		var startAddCardDuration = m_stockContainer.AddCardDuration;
		m_stockContainer.AddCardDuration = 0.5f;
		switch (a_stock)
		{
			case Stock.BuyItems: ShowBuyItems(); break;
			case Stock.SellItems: ShowSellItems(); break;
			case Stock.RemoveCurses: ShowRemoveCurses(); break;
			case Stock.HealWounds: ShowHealWounds(); break;
			case Stock.BuyFood: ShowBuyFood(); break;
			case Stock.BuyBlessings: ShowBuyBlessings(); break;
			default: throw new NotSupportedException();
		}
        m_stock = a_stock;
		
		var manager = MenuManager.Instance;
		manager.Push(manager.ShopMenu, false);

		animation.Play("shop_menu_to_select");
		
		// Starts on the middle card: Count / 2 gives 2 for both 5 and 4 selectables, matching the
		// SelectionIndex each Show* sets on the layout.
		var initialSelectionIndex = m_stockContainer.SelectableGroup.Selectables.Count / 2;
		m_stockContainer.SelectableGroup.InitialSelection = m_stockContainer.SelectableGroup.Selectables.ElementAtOrDefault(initialSelectionIndex);
    	UISelectionManager.Instance.SetSelectableGroup(m_stockContainer.SelectableGroup);
		Selection = m_stockContainer.Cards[initialSelectionIndex];
		m_stockContainer.CardPositionFlightPath = startFlightPath;
		m_stockContainer.AddCardDuration = startAddCardDuration;
	}

	/// <summary>
	/// Dispatches on the open stock, so calling this with m_stock at None throws before the hook
	/// runs.
	/// </summary>
	private void SelectStock(Card a_card)
	{
		switch (m_stock)
		{
			case Stock.BuyItems: SelectBuyItem(a_card); break;
			case Stock.SellItems: SelectSellItem(a_card); break;
			case Stock.RemoveCurses: SelectRemoveCurse(a_card); break;
			case Stock.HealWounds: SelectHealWound(a_card); break;
			case Stock.BuyFood: SelectBuyFood(a_card); break;
			case Stock.BuyBlessings: SelectBuyBlessing(a_card); break;
			default: throw new NotSupportedException();
		}
		
		if (m_onStockItemClicked != null)
		{
			m_onStockItemClicked(a_card, m_stock, 1);
		}
	}
	
	/// <summary>
	/// Builds fresh cards from the encounter's prefabs, passing the prefab's CardData, and deals
	/// them in list order.
	/// </summary>
	private void ShowBuyItems()
	{
		m_stockContainer.SelectContextText = "MENU_NAV_BUY";
		m_stockContainer.CardPositionFlightPath = "shop_new_stock_show";
        var encounter = ShopEncounterDescriptor.Instance.ShopEncounterData;
		var layout = m_stockContainer.Layout as ShopStockLayout;
		layout.SelectionIndex = encounter.BuyItems.Count / 2;

        foreach (var cardPrefab in encounter.BuyItems)
        {
			var card = CardManager.Instance.BuildCard(cardPrefab, m_hiddenContainer, true, cardPrefab.CardData);
			CardManager.Instance.DealCard(m_hiddenContainer, m_stockContainer, card);
        }
	}
	
	/// <summary>
	/// Moves the player's own cards, not copies, using the same selection as RefreshSellCard. Each
	/// card's origin container is recorded before the deal changes it.
	/// </summary>
	private void ShowSellItems()
	{
		m_stockContainer.SelectContextText = "MENU_NAV_SELL";
        var cards = DeckManager.Instance.PlayerEquipmentHand.Cards.Where(c => !Player.Instance.DefaultEquipment.Any(d => d.CardData.Id == c.CardData.Id)).ToList();
		cards.AddRange(DeckManager.Instance.ReserveDeck.Cards);
		var layout = m_stockContainer.Layout as ShopStockLayout;
		layout.SelectionIndex = cards.Count / 2;

		while (cards.Count > 0)
		{
			var card = cards.Last();
			cards.RemoveAt(cards.Count - 1);
            m_items.Add(new Item { Card = card, Container = card.Container });
			CardManager.Instance.DealCard(card.Container, m_stockContainer, card);
		}
	}
	
	/// <summary>
	/// Moves the real curse cards out of the modifier hand; HideRemoveCurses deals whatever remains
	/// back.
	/// </summary>
	private void ShowRemoveCurses()
	{
		m_stockContainer.SelectContextText = "MENU_NAV_REMOVE";
		var modifierHand = DeckManager.Instance.PlayerModifierHand;
		var cards = modifierHand.Cards.Where(c => (c as ModifierCard).Type == ModifierCard.ModifierType.Curse).ToArray();
		var layout = m_stockContainer.Layout as ShopStockLayout;
		layout.SelectionIndex = cards.Length / 2;

		foreach (var card in cards)
		{
			CardManager.Instance.DealCard(modifierHand, m_stockContainer, card);
		}
	}

	/// <summary>
	/// Unlike items and blessings, heal cards are built without passing the prefab's CardData.
	/// </summary>
	private void ShowHealWounds()
	{
		m_stockContainer.SelectContextText = "MENU_NAV_BUY";
		m_stockContainer.CardPositionFlightPath = "shop_new_stock_show";
        var encounter = ShopEncounterDescriptor.Instance.ShopEncounterData;
		var layout = m_stockContainer.Layout as ShopStockLayout;
		layout.SelectionIndex = encounter.HealWounds.Count / 2;

        foreach (var cardPrefab in encounter.HealWounds)
        {
			var card = CardManager.Instance.BuildCard(cardPrefab, m_hiddenContainer);
			CardManager.Instance.DealCard(m_hiddenContainer, m_stockContainer, card);
        }
	}
	
	private void ShowBuyFood()
	{
		m_stockContainer.SelectContextText = "MENU_NAV_BUY";
		m_stockContainer.CardPositionFlightPath = "shop_new_stock_show";
        var encounter = ShopEncounterDescriptor.Instance.ShopEncounterData;
		var layout = m_stockContainer.Layout as ShopStockLayout;
		layout.SelectionIndex = encounter.BuyFood.Count / 2;

        foreach (var cardPrefab in encounter.BuyFood)
        {
			var card = CardManager.Instance.BuildCard(cardPrefab, m_hiddenContainer);
			CardManager.Instance.DealCard(m_hiddenContainer, m_stockContainer, card);
        }
	}

	private void ShowBuyBlessings()
	{
		m_stockContainer.SelectContextText = "MENU_NAV_BUY";
		m_stockContainer.CardPositionFlightPath = "shop_new_stock_show";
        var encounter = ShopEncounterDescriptor.Instance.ShopEncounterData;
		var layout = m_stockContainer.Layout as ShopStockLayout;
		layout.SelectionIndex = encounter.BuyBlessings.Count / 2;

        foreach (var cardPrefab in encounter.BuyBlessings)
        {
			var card = CardManager.Instance.BuildCard(cardPrefab, m_hiddenContainer, true, cardPrefab.CardData);
			CardManager.Instance.DealCard(m_hiddenContainer, m_stockContainer, card);
        }
	}

	/// <summary>
	/// The cards go to the hidden container, where the next ShowMenu clears them; the encounter
	/// lists still hold the prefabs for the next visit.
	/// </summary>
	private void HideBuyItems()
	{
		while (m_stockContainer.Cards.Count > 0)
		{
			var card = m_stockContainer.TopCard;
			CardManager.Instance.DealCard(m_stockContainer, m_hiddenContainer, card);
		}
	}
	
	/// <summary>
	/// The loop is bounded by the stock count but pops m_items, which works because both shrink
	/// together. Each unsold card goes back to its recorded container, the last recorded first.
	/// Afterwards, any default equipment slot left empty is refilled. It takes a random reserve
	/// card whose EquipmentType equals the default's or is a base type of it, and otherwise builds
	/// a fresh copy of the default card.
	/// </summary>
	private void HideSellItems()
	{
		while (m_stockContainer.Cards.Count > 0)
		{
			var item = m_items.Last();
			m_items.RemoveAt(m_items.Count - 1);
			CardManager.Instance.DealCard(m_stockContainer, item.Container, item.Card);
		}
		
		var equipmentHand = DeckManager.Instance.PlayerEquipmentHand;
		var reserveDeck = DeckManager.Instance.ReserveDeck;
		foreach (var defaultCard in Player.Instance.DefaultEquipment)
		{
			var defaultEquipmentCard = defaultCard as EquipmentCard;
			var equippedCard = equipmentHand.GetExistingCard(defaultEquipmentCard.EquipmentType);
			if (equippedCard == null)
			{
				var equipmentCards = reserveDeck.Cards.Where(c => typeof(EquipmentCard).IsAssignableFrom(c.GetType())).Cast<EquipmentCard>();
				var matchedCards = equipmentCards.Where(c => c.EquipmentType.IsAssignableFrom(defaultEquipmentCard.EquipmentType)).ToList();
				if (matchedCards.Count > 0)
				{
					// The int overload of Random.Range excludes the upper bound, so the index is 0
					// to Count - 1.
					var card = matchedCards[UnityEngine.Random.Range(0, matchedCards.Count)];
					CardManager.Instance.DealCard(card.Container, equipmentHand, card);
				}
				else
				{
					var card = CardManager.Instance.BuildCard(defaultEquipmentCard, m_hiddenContainer);
					CardManager.Instance.DealCard(m_hiddenContainer, equipmentHand, card);
				}
			}
		}
	}
	
	private void HideRemoveCurses()
	{
		var modifierHand = DeckManager.Instance.PlayerModifierHand;
		while (m_stockContainer.Cards.Count > 0)
		{
			CardManager.Instance.DealCard(m_stockContainer, modifierHand);
		}
	}

	private void HideHealWounds()
	{
		while (m_stockContainer.Cards.Count > 0)
		{
			var card = m_stockContainer.TopCard;
			CardManager.Instance.DealCard(m_stockContainer, m_hiddenContainer, card);
		}
	}
	
	private void HideBuyFood()
	{
		while (m_stockContainer.Cards.Count > 0)
		{
			var card = m_stockContainer.TopCard;
			CardManager.Instance.DealCard(m_stockContainer, m_hiddenContainer, card);
		}
	}

	private void HideBuyBlessings()
	{
		while (m_stockContainer.Cards.Count > 0)
		{
			var card = m_stockContainer.TopCard;
			CardManager.Instance.DealCard(m_stockContainer, m_hiddenContainer, card);
		}
	}

	/// <summary>
	/// For equipment, the compare panel shows the card already equipped in the same slot. If the
	/// card cannot be afforded at the current buy multiplier, the zoom gets no buy action and only
	/// Back works.
	/// </summary>
	private void SelectBuyItem(Card a_card)
	{
		var equipmentCard = a_card as EquipmentCard;
		if (equipmentCard != null)
		{
			var oldCard = DeckManager.Instance.PlayerEquipmentHand.GetExistingCard(equipmentCard.EquipmentType);
			if (oldCard != null)
			{
				UIManager.Instance.ComparePanelManager.ShowOld(true, oldCard);
			}
		}

        var canBuy = a_card.CanBuy(BuyValueMultiplier);
		DeckManager.Instance.ZoomContainer.ZoomCard(a_card, a_card.Container, canBuy ? OnSelectBuyItemContinue : (Action<Card>)null, "MENU_NAV_BUY", OnSelectBuyItemCancel, "MENU_NAV_BACK");
	}

	private void OnSelectBuyItemContinue(Card a_card)
	{
		StartCoroutine(DoOnSelectBuyItemContinue(a_card));
	}
	
	/// <summary>
	/// Gold is taken before the activation animation, and OnTransactionComplete fires at once. With
	/// an OnBuy hook, it waits for the zoom container to empty, hides the shop menu, and runs the
	/// hook. It then waits again, since the hook may zoom cards of its own, and restores the menu
	/// and the previous selection group.
	/// </summary>
	private IEnumerator DoOnSelectBuyItemContinue(Card a_card)
	{
		OnSelectBuyItemActivate(a_card);
		a_card.ZoomActivate(OnBuyItemComplete, OnBuyItemComplete);

		if (m_onTransactionComplete != null)
		{
			m_onTransactionComplete(a_card);
		}

		if (m_onBuy != null)
		{
			while (DeckManager.Instance.ZoomContainer.Cards.Count > 0)
			{
				yield return null;
			}

			var manager = MenuManager.Instance;
			var shopMenu = manager.ShopMenu;
			Menu lastMenu = null;
			if (manager.CurrentMenu(shopMenu.Priority) == shopMenu)
			{
				lastMenu = shopMenu;
				manager.Pop(shopMenu.Priority);
			}

			var lastGroup = UISelectionManager.Instance.SelectableGroup;
			m_onBuy(a_card);

			while (DeckManager.Instance.ZoomContainer.Cards.Count > 0)
			{
				yield return null;
			}

			if (lastMenu != null)
			{
				manager.Push(lastMenu, false);
			}

			UISelectionManager.Instance.UnlockGroup();
			UISelectionManager.Instance.SetSelectableGroup(lastGroup);
		}
	}

	/// <summary>
	/// Rounds up: at multiplier 1.5, Value 7 costs 11 gold.
	/// </summary>
	private void OnSelectBuyItemActivate(Card a_card)
	{
		Player.Instance.Gold -= Mathf.CeilToInt(a_card.Value * BuyValueMultiplier);
	}

	/// <summary>
	/// Runs as both callbacks of ZoomActivate. It destroys one card with the same Id from the
	/// equipment deck and removes the first matching prefab from the encounter's BuyItems, so the
	/// item is not offered again. Then it either reselects within the remaining stock or, if the
	/// stock is empty, disables the menu card and returns to the menu.
	/// </summary>
	private void OnBuyItemComplete(Card a_card)
	{
        var encounter = ShopEncounterDescriptor.Instance.ShopEncounterData;
		a_card.Activate();
		
		// Remove default card if bought
		var defaultCard = DeckManager.Instance.EquipmentDeck.Cards.FirstOrDefault(c => c.CardData.Id == a_card.CardData.Id);
		if (defaultCard != null)
		{
			defaultCard.Container.RemoveCard(defaultCard);
			Destroy(defaultCard.gameObject);
		}
		
		// Show reactions
		Voice.Instance.PostTrigger(Voice.Trigger.ShopPurchase);
		
		// Remove encounter card reference
		for (var i = 0; i < encounter.BuyItems.Count; i++)
		{
			var card = encounter.BuyItems[i];
			if (card.CardData.Id == a_card.CardData.Id)
			{
				encounter.BuyItems.RemoveAt(i);
				break;
			}
		}

        if (m_stockContainer.Cards.Count > 0)
        {
			UISelectionManager.Instance.UnlockGroup();
			var initialSelectionIndex = (m_stockContainer.Layout as ShopStockLayout).SelectionIndex;
			// Clamps the saved index to the shrunken stock: SelectionIndex 3 with 3 selectables
			// left gives 2.
			initialSelectionIndex = Mathf.Min(initialSelectionIndex, m_stockContainer.SelectableGroup.Selectables.Count - 1);
			m_stockContainer.SelectableGroup.InitialSelection = m_stockContainer.SelectableGroup.Selectables.ElementAtOrDefault(initialSelectionIndex);
	    	UISelectionManager.Instance.SetSelectableGroup(m_stockContainer.SelectableGroup);
			Selection = m_stockContainer.Cards[initialSelectionIndex];
			m_stockContainer.RepositionCards();
        }
        else
        {
			m_buyItemsCard.ClickAction = null;
			ShowMenu();
        }
        
		UIManager.Instance.ComparePanelManager.ShowOld(false);
		RefreshSellCard();
	}

	/// <summary>
	/// Here the card goes back explicitly to the stock container, while CancelZoom passes null. The
	/// UI camera selection is cleared and then set to the card.
	/// </summary>
	private void OnSelectBuyItemCancel(Card a_card)
	{
		UIManager.Instance.ComparePanelManager.ShowOld(false);
		UISelectionManager.Instance.SetSelectableGroup(m_stockContainer.SelectableGroup);
		a_card.Back(m_stockContainer);
		UISelectionManager.Instance.SetUICameraSelectedObject(null);
		UISelectionManager.Instance.SetUICameraSelectedObject(a_card.Selectable);
		
		if (m_onTransactionComplete != null)
		{
			m_onTransactionComplete(a_card);
		}
	}

	private void SelectSellItem(Card a_card)
	{
		// The confirm action exists only while DisableSell is 0 and the card allows selling.
		ZoomCard(a_card, DisableSell == 0 && a_card.CanSell() ? DoOnSelectSellItemConfirm : (Action<Card>)null, OnSelectSellItemCancel);
	}

	/// <summary>
	/// OnTransactionComplete fires right after the sale starts, before the burn animation ends.
	/// </summary>
	private void DoOnSelectSellItemConfirm(Card a_card)
	{
		StartCoroutine(OnSelectSellItemConfirm(a_card));
		
		if (m_onTransactionComplete != null)
		{
			m_onTransactionComplete(a_card);
		}
	}

	/// <summary>
	/// Sale gold is floor(Value × SellValueMultiplier) and then ModifySaleGold may change it. The
	/// gold is credited and OnSell fires before the burn. Selection stays blocked until the card is
	/// destroyed.
	/// </summary>
	private IEnumerator OnSelectSellItemConfirm(Card a_card)
	{
		var gold = Mathf.FloorToInt(a_card.Value * SellValueMultiplier);
		if (m_modifySaleGold != null)
		{
			m_modifySaleGold(ref gold);
		}
		Player.Instance.Gold += gold;
		if (m_onSell != null)
		{
			m_onSell(a_card);
		}
		
		UISelectionManager.Instance.BlockSelection();
		yield return StartCoroutine(a_card.Burn());
		a_card.Container.RemoveCard(a_card);
		Destroy(a_card.gameObject);
		UISelectionManager.Instance.UnlockGroup();
		UISelectionManager.Instance.SetSelectableGroup(null);
		UISelectionManager.Instance.SetUICameraSelectedObject(null);
		
		var itemIndex = m_items.FindIndex(i => i.Card == a_card);
		// Dropping the sold card's entry keeps m_items in step with the stock container, which
		// HideSellItems relies on.
		m_items.RemoveAt(itemIndex);
		
		if (m_stockContainer.Cards.Count > 0)
		{
			var initialSelectionIndex = (m_stockContainer.Layout as ShopStockLayout).SelectionIndex;
			initialSelectionIndex = Mathf.Min(initialSelectionIndex, m_stockContainer.SelectableGroup.Selectables.Count - 1);
			m_stockContainer.SelectableGroup.InitialSelection = m_stockContainer.SelectableGroup.Selectables.ElementAtOrDefault(initialSelectionIndex);
			UISelectionManager.Instance.SetSelectableGroup(m_stockContainer.SelectableGroup);
			Selection = m_stockContainer.Cards[initialSelectionIndex];
			m_stockContainer.RepositionCards();
		}
		else
		{
			m_sellItemsCard.ClickAction = null;
			ShowMenu();
		}
	}

	private void OnSelectSellItemCancel(Card a_card)
	{
		CancelZoom(a_card);
		
		if (m_onTransactionComplete != null)
		{
			m_onTransactionComplete(a_card);
		}
	}

	private void SelectRemoveCurse(Card a_card)
	{
		var canBuy = a_card.CanBuy(BuyValueMultiplier);
		ZoomCard(a_card, canBuy ? DoOnSelectRemoveCurseConfirm : (Action<Card>)null, OnSelectRemoveCurseCancel);
	}

	private void DoOnSelectRemoveCurseConfirm(Card a_card)
	{
		StartCoroutine(OnSelectRemoveCurseConfirm(a_card));
		
		if (m_onTransactionComplete != null)
		{
			m_onTransactionComplete(a_card);
		}
	}

	/// <summary>
	/// Charges gold and reverts the curse before burning and destroying the card. If no curses
	/// remain, the menu card is disabled and the menu reopens.
	/// </summary>
	private IEnumerator OnSelectRemoveCurseConfirm(Card a_card)
	{
		Player.Instance.Gold -= Mathf.CeilToInt(a_card.Value * BuyValueMultiplier);
		DeckManager.Instance.PlayerModifierHand.RevertModifier(a_card);
		
		UISelectionManager.Instance.BlockSelection();
		yield return StartCoroutine(a_card.Burn());
		a_card.Container.RemoveCard(a_card);
		Destroy(a_card.gameObject);
		UISelectionManager.Instance.UnlockGroup();
		UISelectionManager.Instance.SetSelectableGroup(null);
		UISelectionManager.Instance.SetUICameraSelectedObject(null);
		
		if (m_stockContainer.Cards.Count > 0)
		{
			var initialSelectionIndex = (m_stockContainer.Layout as ShopStockLayout).SelectionIndex;
			initialSelectionIndex = Mathf.Min(initialSelectionIndex, m_stockContainer.SelectableGroup.Selectables.Count - 1);
			m_stockContainer.SelectableGroup.InitialSelection = m_stockContainer.SelectableGroup.Selectables.ElementAtOrDefault(initialSelectionIndex);
			UISelectionManager.Instance.SetSelectableGroup(m_stockContainer.SelectableGroup);
			Selection = m_stockContainer.Cards[initialSelectionIndex];
			m_stockContainer.RepositionCards();
		}
		else
		{
			m_removeCursesCard.ClickAction = null;
			ShowMenu();
		}
	}

	private void OnSelectRemoveCurseCancel(Card a_card)
	{
		CancelZoom(a_card);
		
		if (m_onTransactionComplete != null)
		{
			m_onTransactionComplete(a_card);
		}
	}
	
	private void SelectHealWound(Card a_card)
	{
		var canBuy = a_card.CanBuy(BuyValueMultiplier);
		ZoomCard(a_card, canBuy ? OnSelectHealWoundConfirm : (Action<Card>)null, OnSelectHealWoundCancel);
	}

	/// <summary>
	/// The card is returned to the stock by CancelZoom rather than consumed, so the same heal can
	/// be bought again.
	/// </summary>
	private void OnSelectHealWoundConfirm(Card a_card)
	{
		Player.Instance.Gold -= Mathf.CeilToInt(a_card.Value * BuyValueMultiplier);
		var fortuneCard = a_card as FortuneCard;

        // if we don't set this to false, whatever card is assigned as the reward will also be discarded
        // we must set it back afterwards, as we are using prefabs (templates) of the cards
        // otherwise the next card that gets drawn and activated will also be instantly discarded
        fortuneCard.DiscardOnActivate = false;
		fortuneCard.Activate();
        fortuneCard.DiscardOnActivate = true;
		CancelZoom(a_card);
		
		// Healing to full closes the stock, the same condition InitHealWounds uses to leave the
		// card inert.
		if (Player.Instance.Health == Player.Instance.MaxHealth)
		{
			m_healWoundsCard.ClickAction = null;
			ShowMenu();
		}
		
		if (m_onTransactionComplete != null)
		{
			m_onTransactionComplete(a_card);
		}
	}

	private void OnSelectHealWoundCancel(Card a_card)
	{
		CancelZoom(a_card);

		if (m_onTransactionComplete != null)
		{
			m_onTransactionComplete(a_card);
		}
	}
	
	private void SelectBuyFood(Card a_card)
	{
		var canBuy = a_card.CanBuy(BuyValueMultiplier);
		ZoomCard(a_card, canBuy ? OnSelectBuyFoodConfirm : (Action<Card>)null, OnSelectBuyFoodCancel);
	}

	/// <summary>
	/// Food is never removed from the stock or the encounter list, so it can be bought repeatedly
	/// while gold lasts.
	/// </summary>
	private void OnSelectBuyFoodConfirm(Card a_card)
	{
		Player.Instance.Gold -= Mathf.CeilToInt(a_card.Value * BuyValueMultiplier);
		var fortuneCard = a_card as FortuneCard;

        // if we don't set this to false, whatever card is assigned as the reward will also be discarded
        // we must set it back afterwards, as we are using prefabs (templates) of the cards
        // otherwise the next card that gets drawn and activated will also be instantly discarded
        fortuneCard.DiscardOnActivate = false;
		fortuneCard.Activate();
        fortuneCard.DiscardOnActivate = true;
		CancelZoom(a_card);
		
		if (m_onTransactionComplete != null)
		{
			m_onTransactionComplete(a_card);
		}
	}

	private void OnSelectBuyFoodCancel(Card a_card)
	{
		CancelZoom(a_card);
		
		if (m_onTransactionComplete != null)
		{
			m_onTransactionComplete(a_card);
		}
	}

	private void SelectBuyBlessing(Card a_card)
	{
		var canBuy = a_card.CanBuy(BuyValueMultiplier);
		ZoomCard(a_card, canBuy ? OnSelectBuyBlessingConfirm : (Action<Card>)null, OnSelectBuyBlessingCancel);
	}

	/// <summary>
	/// The blessing is activated and applied to the modifier hand. One same-Id card is destroyed
	/// from the blessing deck, and the first matching prefab is removed from the encounter's
	/// BuyBlessings. Unlike items, OnTransactionComplete fires only after the reselect or the
	/// return to the menu.
	/// </summary>
	private void OnSelectBuyBlessingConfirm(Card a_card)
	{
        var encounter = ShopEncounterDescriptor.Instance.ShopEncounterData;
		Player.Instance.Gold -= Mathf.CeilToInt(a_card.Value * BuyValueMultiplier);
		a_card.Activate();
		DeckManager.Instance.PlayerModifierHand.ApplyModifier(a_card);
		
		// Remove default card if bought
		var defaultCard = DeckManager.Instance.BlessingDeck.Cards.FirstOrDefault(c => c.CardData.Id == a_card.CardData.Id);
		if (defaultCard != null)
		{
			defaultCard.Container.RemoveCard(defaultCard);
			Destroy(defaultCard.gameObject);
		}
		
		// Remove encounter card reference
		for (var i = 0; i < encounter.BuyBlessings.Count; i++)
		{
			var card = encounter.BuyBlessings[i];
			if (card.CardData.Id == a_card.CardData.Id)
			{
				encounter.BuyBlessings.RemoveAt(i);
				break;
			}
		}

        if (m_stockContainer.Cards.Count > 0)
        {
			UISelectionManager.Instance.UnlockGroup();
			var initialSelectionIndex = (m_stockContainer.Layout as ShopStockLayout).SelectionIndex;
			initialSelectionIndex = Mathf.Min(initialSelectionIndex, m_stockContainer.SelectableGroup.Selectables.Count - 1);
			m_stockContainer.SelectableGroup.InitialSelection = m_stockContainer.SelectableGroup.Selectables.ElementAtOrDefault(initialSelectionIndex);
	    	UISelectionManager.Instance.SetSelectableGroup(m_stockContainer.SelectableGroup);
			Selection = m_stockContainer.Cards[initialSelectionIndex];
			m_stockContainer.RepositionCards();
        }
        else
        {
			m_buyBlessingsCard.ClickAction = null;
			ShowMenu();
        }
		
		if (m_onTransactionComplete != null)
		{
			m_onTransactionComplete(a_card);
		}
	}

	private void OnSelectBuyBlessingCancel(Card a_card)
	{
		CancelZoom(a_card);
		
		if (m_onTransactionComplete != null)
		{
			m_onTransactionComplete(a_card);
		}
	}

	/// <summary>
	/// Passes the card's current container as its return target; a null first action leaves the
	/// zoom with no confirm.
	/// </summary>
	private void ZoomCard(Card a_card, Action<Card> a_onUnzoom, Action<Card> a_onCancelZoom)
	{
		DeckManager.Instance.ZoomContainer.ZoomCard(a_card, a_card.Container, a_onUnzoom, a_onCancelZoom);
	}

	/// <summary>
	/// Makes the card the stock's initial selection and reactivates the stock group after clearing
	/// the UI camera selection.
	/// </summary>
	private void CancelZoom(Card a_card)
	{
		a_card.Back(null);
		m_stockContainer.SelectableGroup.InitialSelection = a_card.Selectable;
    	UISelectionManager.Instance.SetUICameraSelectedObject(null);
		UISelectionManager.Instance.SetSelectableGroup(m_stockContainer.SelectableGroup);
	}

    /// <summary>
    /// Waits 0.75 seconds, plays the menu animation, waits another 0.5 seconds, then focuses the
    /// first menu card.
    /// </summary>
    private IEnumerator DoTransition()
    {
        yield return new WaitForSeconds(0.75f);
        animation.Play("shop_menu");
        yield return new WaitForSeconds(0.5f);
        m_menuContainer.SelectableGroup.InitialSelection = m_menuContainer.SelectableGroup.Selectables.FirstOrDefault();
        UISelectionManager.Instance.SetSelectableGroup(m_menuContainer.SelectableGroup);
    }

	/// <summary>
	/// Acts only on selection, not deselection, and only with a listener. Nothing is sent while the
	/// menu is open, sell passes the sell multiplier, and every other stock passes the buy
	/// multiplier.
	/// </summary>
	public void OnStockCardSelect(Card a_card, bool a_selected)
	{
		if (a_selected && OnStockCardSelected != null)
		{
			switch (m_stock)
			{
				case Stock.None: break;
				case Stock.BuyItems:
				case Stock.RemoveCurses:
				case Stock.HealWounds:
				case Stock.BuyFood:
				case Stock.BuyBlessings:
					OnStockCardSelected(a_card, m_stock, BuyValueMultiplier);
					break;
				case Stock.SellItems:
					OnStockCardSelected(a_card, m_stock, SellValueMultiplier);
					break;
			}
		}
	}
}
