using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Domain.Model.Data;

/// <summary>
/// Spawns a shop to buy and sell stuff.
/// </summary>
public class ShopEventResult : EncounterEventResult, IPreloadScene
{
    public delegate void ShopDelegate(ShopEventResult a_eventResult);
    /// <summary>
    /// This is static, so one handler registered here applies to every shop result.
    /// </summary>
    static ShopDelegate m_onVisit;

    [SerializeField] private Scene m_scene = null;
    [SerializeField] private SceneSet m_sceneSet = null;
    [SerializeField] private float m_costMultiplier = 1f;
    [SerializeField] private List<Shop.Stock> m_stock = null;
    [SerializeField] private int m_buyItemCount = 4;
    [SerializeField] private CardSet m_buyItemCardSet = null;
    [SerializeField] private List<Equipment.EquipmentType> m_buyItemTypes = null;
    [SerializeField] private int m_buyBlessingCount = 4;
    [SerializeField] private List<Card> m_healWounds = null;
    [SerializeField] private List<Card> m_buyFood = null;


    public static ShopDelegate OnVisit { get { return m_onVisit; } set { m_onVisit = value; } }
    /// <summary>
    /// A fixed scene takes priority over the set; with neither assigned this returns null.
    /// RandomScene may give a different scene on each read.
    /// </summary>
    public Scene TargetScene { get { return m_scene != null ? m_scene : m_sceneSet == null ? null : m_sceneSet.RandomScene; } }
    public Scene Scene { get { return m_scene; } set { m_scene = value; } }
    public SceneSet SceneSet { get { return m_sceneSet; } set { m_sceneSet = value; } }
    public float CostMultiplier { get { return m_costMultiplier; } set { m_costMultiplier = value; } }
    public List<Shop.Stock> Stock { get { return m_stock; } set { m_stock = value; } }
    public int BuyItemCount { get { return m_buyItemCount; } set { m_buyItemCount = value; } }
    public CardSet BuyItemCardSet { get { return m_buyItemCardSet; } set { m_buyItemCardSet = value; } }
    public List<Equipment.EquipmentType> BuyItemTypes { get { return m_buyItemTypes; } set { m_buyItemTypes = value; } }
    public List<Card> HealWounds { get { return m_healWounds; } set { m_healWounds = value; } }
    public List<Card> BuyFood { get { return m_buyFood; } set { m_buyFood = value; } }
    public int BuyBlessingCount { get { return m_buyBlessingCount; } set { m_buyBlessingCount = value; } }


    /// <summary>
    /// Apply result.
    /// </summary>
    public override void Apply()
    {
        //may be used to adjust shop properties (buy count, etc.) based on encounter threat level
        if (m_onVisit != null)
        {
            // The handler runs before the stock is generated, so any changes it makes to the
            // counts or types take effect on this visit.
            m_onVisit(this);
        }

        //generate items to buy - unless we're directly revisiting a preexisting shop encounter
        if (Encounter.Instance.ShopEncounterData == null)
        {
            ShopEncounter.Data shopEncounterData = new ShopEncounter.Data();

            shopEncounterData.CostMultiplier = CostMultiplier;
            // Stock is copied, but HealWounds and BuyFood below are shared references to this
            // result's lists.
            shopEncounterData.Stock = new List<Shop.Stock>(Stock);
            shopEncounterData.BuyItems = new List<Card>();
            shopEncounterData.HealWounds = HealWounds;
            shopEncounterData.BuyFood = BuyFood;
            shopEncounterData.BuyBlessings = new List<Card>();

            if (shopEncounterData.Stock.Contains(Shop.Stock.BuyItems))
            {
                //generate available equipment
                List<Type> equipmentTypes = new List<Type>(); 
                // Unused1 and Unused2 map to null and are dropped. An empty type list means every
                // equipment card is allowed.
                foreach (var equipmentType in m_buyItemTypes)
                {
                    var type = Equipment.GetTypeFromEquipmentType(equipmentType);
                    if (type != null)
                    {
                        equipmentTypes.Add(type);
                    }
                }
                List<Card> availableCards;

                //equipment card set available
                if (m_buyItemCardSet != null)
                {
                    //filter the card set cards by selected equipment types
                    availableCards = m_buyItemCardSet.Cards
                        .Where(c => equipmentTypes.Count == 0 ||
                            equipmentTypes.Any(t => t.IsAssignableFrom((c as EquipmentCard).EquipmentType))).ToList();

                    //make unique copies of the card data
                    foreach (var card in availableCards)
                    {
                        // The set's card assets are given fresh CardData carrying the same id, so
                        // changes made during the shop don't land on shared data.
                        card.CardData = new CardData(card.CardData.Id);
                    }
                }
                //otherwise, use the equipment deck
                else
                {
                    //filter the equipment deck equipment by selected equipment types
                    availableCards = DeckManager.Instance.EquipmentDeck.Cards
                        .Where(c => equipmentTypes.Count == 0 ||
                            equipmentTypes.Any(t => t.IsAssignableFrom((c as EquipmentCard).EquipmentType))).ToList();
                }

                //remove copies
                availableCards = availableCards.GroupBy(c => c.CardData.Id)
                    .Select(grp => grp.First()).ToList();

                //remove random items and add them to buy items list - until we have the specified number of buy items
                for (int i = 0; i < m_buyItemCount && availableCards.Count > 0; i++)
                {
                    // The int overload of Random.Range excludes its upper bound, so the index is
                    // always valid.
                    int index = UnityEngine.Random.Range(0, availableCards.Count);
                    var card = availableCards[index];
                    availableCards.RemoveAt(index);

                    shopEncounterData.BuyItems.Add(card);
                }
            }

            if (shopEncounterData.Stock.Contains(Shop.Stock.BuyBlessings))
            {
                //generate available blessings
                List<Card> availableCards = new List<Card>(DeckManager.Instance.BlessingDeck.Cards);

                //remove copies
                availableCards = availableCards.GroupBy(c => c.CardData.Id)
                    .Select(grp => grp.First()).ToList();

                //remove random blessings and add them to buy blessings list - until we have the specified number of buy blessings
                for (int i = 0; i < m_buyBlessingCount && availableCards.Count > 0; i++)
                {
                    int index = UnityEngine.Random.Range(0, availableCards.Count);
                    var card = availableCards[index];
                    availableCards.RemoveAt(index);

                    shopEncounterData.BuyBlessings.Add(card);
                }
            }

            //store the data with the shop encounter - in case we revisit a shop encounter
            Encounter.Instance.ShopEncounterData = shopEncounterData;
        }

        //shop is complete when we leave the store
        Encounter.Instance.OnShopComplete += OnShopComplete;

        //transition to shop state
        Game.Instance.SetActiveGameState<GameState_Level_In>();
    }

    /// <summary>
    /// Complete shop encounter.
    /// </summary>
    private void OnShopComplete()
    {
        // The data is cleared once the player leaves, so the next shop encounter generates new
        // stock.
        Encounter.Instance.ShopEncounterData = null;
        // The handler unsubscribes before completing, so a later shop exit does not apply this
        // result again.
        Encounter.Instance.OnShopComplete -= OnShopComplete;
        base.Apply();
    }

    /// <summary>
    /// Check Requirements
    /// </summary>
    public override string CheckRequirements(Domain.Model.Data.ProfileData a_profileData
        , CardManager a_cardManager)
    {
        string result = string.Empty;
        return result;
    }
}
