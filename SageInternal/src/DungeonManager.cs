/*
 * Singleton that builds, restores and runs dungeons. GenerateDungeon picks random map layouts to
 * fill the needed encounter and shop slots and assigns shop prefabs. LoadDungeon rebuilds a
 * dungeon from saved layouts and shop state. Both wire the dungeon's callbacks back here.
 * SetupNewDungeon runs a fresh dungeon: reset, generate, the deck-change and dealing sequence in
 * StartNewDungeon, registered coroutines, then map focus. DoNewLevel lays out later levels.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class DungeonManager : MonoBehaviour
{
    public delegate IEnumerator DungeonDelegate();

    private static DungeonManager m_instance;

    [SerializeField]
    private List<MapLayout> m_mapLayouts = new List<MapLayout>();

    /// <summary>
    /// When assigned, GenerateDungeon uses only this layout and skips random selection.
    /// </summary>
    [SerializeField]
    private MapLayout m_debugMapLayout;

    [SerializeField]
    private Dungeon m_dungeonPrefab;

    private Dungeon m_dungeon;

    private int m_startLevelIndex;

    /// <summary>
    /// Encounter cards per shop: 12 encounter cards with the default 5 give two shops.
    /// </summary>
    [SerializeField]
    private int m_shopInterval = 5;

    /// <summary>
    /// Coroutine factories run one after another at the end of SetupNewDungeon, each awaited before
    /// the next.
    /// </summary>
    private List<DungeonDelegate> m_onNewDungeon = new List<DungeonDelegate>();

    public static DungeonManager Instance
    {
        get
        {
            return m_instance;
        }
    }

    public List<MapLayout> MapLayouts
    {
        get
        {
            return m_mapLayouts;
        }
    }

    public Dungeon Dungeon
    {
        get
        {
            return m_dungeon;
        }
    }

    public List<DungeonDelegate> OnNewDungeon
    {
        get
        {
            return m_onNewDungeon;
        }
        set
        {
            m_onNewDungeon = value;
        }
    }

    public int ShopInterval
    {
        get
        {
            return m_shopInterval;
        }
    }

    private UISelectableGroup SelectableGroup
    {
        get
        {
            return GetComponent<UISelectableGroup>();
        }
    }

    private void Awake()
    {
        m_instance = this;
    }

    private Dungeon GenerateDungeon(int a_numEncounterCards, int a_maxMapSize)
    {
        // Integer division drops the remainder: 14 cards give 2 shops, 4 cards give none.
        int numShops = a_numEncounterCards / m_shopInterval;
        Debug.Log("Generating Dungeon for " + a_numEncounterCards + " encounter cards, and " + numShops + " shops, with a max map size of " + a_maxMapSize);

        var mapLayouts = new List<MapLayout>();
        if (m_debugMapLayout != null)
        {
            Debug.LogWarning("Using Debug Map Layout! (" + m_debugMapLayout.gameObject.name + ")");
            mapLayouts.Add(m_debugMapLayout);
        }
        else
        {
            // Layouts with more filled nodes than the maximum map size are dropped once, up front.
            var filteredMaps = m_mapLayouts.Where(m => m.FilledNodes.Count <= a_maxMapSize).ToList();
            int cardCount = a_numEncounterCards + numShops;
            int slotCount = 0;
            // Each pass keeps layouts with more than two filled nodes whose slots (filled nodes
            // minus two) fit what remains, then takes one at random without replacement. Example:
            // 12 needed, a 9-node layout adds 7, so only layouts of at most 7 nodes stay. The loop
            // stops early when none fit, so the total never exceeds the need but can fall short.
            while (slotCount < cardCount)
            {
                filteredMaps = filteredMaps.Where(m => m.FilledNodes.Count > 2 && m.FilledNodes.Count - 2 <= cardCount - slotCount).ToList();
                if (filteredMaps.Count > 0)
                {
                    int index = UnityEngine.Random.Range(0, filteredMaps.Count);
                    var map = filteredMaps[index];
                    mapLayouts.Add(map);
                    slotCount += (map.FilledNodes.Count - 2);
                    Debug.Log("Adding MapLayout " + map.gameObject.name + " (" + slotCount + ")");
                    filteredMaps.RemoveAt(index);
                }
                else
                    break;
            }
            // Smaller layouts come first, so level size grows along the dungeon.
            mapLayouts = mapLayouts.OrderBy(m => m.FilledNodes.Count).ToList();
        }

        var dungeon = InstantiateDungeon(m_dungeonPrefab);
        // Routes the dungeon's completion to the post-game state and its level changes to
        // DoNewLevel.
        dungeon.OnDungeonComplete += CompleteDungeon;
        dungeon.OnNewLevel += NewLevel;

        foreach (var layout in mapLayouts)
        {
            dungeon.AddNewLevel(layout);
        }

        // Each shop picks among descriptors at or below the player's level that share the lowest
        // use count, chosen at random, then raises that count so shops spread out. Example: sorted
        // counts 0, 0, 1 give offset 2, so one of the two zero-count entries is picked. The query
        // is lazy and re-sorts on each ElementAt.
        for (int i = 0; i < numShops; i++)
        {
            var shopCards = Map.Instance.ShopCardPrefabs.Where(s => s.Level <= Player.Instance.Level).OrderBy(s => s.Count);
            int lowestCount = shopCards.First().Count;
            int offset = 1;
            for (; offset < shopCards.Count(); offset++)
            {
                var next = shopCards.ElementAt(offset);
                if (next.Count != lowestCount)
                    break;
            }
            int rand = UnityEngine.Random.Range(0, offset);
            var shopDescriptor = shopCards.ElementAt(rand);
            shopDescriptor.Count++;
            dungeon.ShopCardPrefabs.Add(shopDescriptor.Prefab);
        }

        // Init runs last because it indexes the level list filled above.
        dungeon.Init(m_startLevelIndex);

        return dungeon;
    }

    /// <summary>
    /// Restores a dungeon from saved layouts, shop prefabs and rotation position, then sets the
    /// current level, without playing any dealing sequence.
    /// </summary>
    public void LoadDungeon(List<MapLayout> a_mapLayouts, int a_startLevelIndex, List<EncounterCard> a_shopCardPrefabs, int a_shopPrefabIndex)
    {
        m_dungeon = InstantiateDungeon(m_dungeonPrefab);
        m_dungeon.OnDungeonComplete += CompleteDungeon;
        m_dungeon.OnNewLevel += NewLevel;

        foreach (var layout in a_mapLayouts)
        {
            m_dungeon.AddNewLevel(layout);
        }

        foreach (var shopCard in a_shopCardPrefabs)
        {
            m_dungeon.ShopCardPrefabs.Add(shopCard);
        }
        // Restoring the index makes NextShopCardPrefab resume where the saved run left off.
        m_dungeon.ShopPrefabIndex = a_shopPrefabIndex;

        m_dungeon.Init(a_startLevelIndex);
    }

    public IEnumerator SetupNewDungeon(int a_numEncounterCards, int a_maxMapSize, ITransition a_transition)
    {
        Map.Instance.PlayerCounter.Hide(true);

        // The map is cleared and the old dungeon destroyed before generating, so one dungeon
        // object lives under this manager.
        Map.Instance.Reset();
        if (m_dungeon != null)
            Destroy(m_dungeon.gameObject);

        Player.Instance.LevelAttempts++;
        m_dungeon = GenerateDungeon(a_numEncounterCards, a_maxMapSize);
        yield return StartCoroutine(StartNewDungeon(m_dungeon, a_transition));

        // Registered coroutines start only after dealing finishes, and the map is focused after
        // all of them.
        foreach (DungeonDelegate del in m_onNewDungeon)
        {
            yield return StartCoroutine(del());
        }

        yield return StartCoroutine(Map.Instance.Focus());
    }

    public IEnumerator StartNewDungeon(Dungeon a_dungeon, ITransition a_tranistion)
    {
        var deckManager = DeckManager.Instance;
        deckManager.StartingDeck.Show();

        var courtCard = CourtCardManager.Instance.CurrentCourtCard;
        // Deck changes are shown only when the current court card is not the first prefab,
        // compared by card data id.
        bool firstCourtCard = courtCard.CardData.Id == CourtCardManager.Instance.CourtCardPrefabs[0].CardData.Id;
        var alterations = new Queue<List<Card>>();
        if (!firstCourtCard)
        {
            var modifierCards = new List<Card>();
            var equipmentCards = new List<Card>();
            var encounterCards = new List<Card>();
            var monsterCards = new List<Card>();
            var fortuneCards = new List<Card>();
            var shopCards = new List<Card>();

            // Each change card is built into the deck-changes deck with the dealer's mark and
            // grouped by the first type it matches; a card matching none is built but not queued.
            if (courtCard.DeckChanges != null)
            {
                foreach (var c in courtCard.DeckChanges.Cards)
                {
                    Card newCard = CardManager.Instance.BuildCard(c, deckManager.DeckChangesDeck, true);
                    newCard.ShowDealersMark = true;
                    if (typeof(ModifierCard).IsAssignableFrom(newCard.GetType()))
                        modifierCards.Add(newCard);
                    else if (typeof(EquipmentCard).IsAssignableFrom(newCard.GetType()))
                        equipmentCards.Add(newCard);
                    else if (typeof(EncounterCard).IsAssignableFrom(newCard.GetType()))
                        encounterCards.Add(newCard);
                    else if (typeof(MonsterCard).IsAssignableFrom(newCard.GetType()))
                        monsterCards.Add(newCard);
                    else if (typeof(FortuneCard).IsAssignableFrom(newCard.GetType()))
                        fortuneCards.Add(newCard);
                }
            }

            // Orders shop prefabs by how often their card id repeats in the list, so single copies
            // come first; OrderBy is stable, so ties keep list order.
            var shopPrefabs = a_dungeon.ShopCardPrefabs.OrderBy(s => a_dungeon.ShopCardPrefabs.Count(c => s.CardData.Id == c.CardData.Id));
            foreach (var shopPrefab in shopPrefabs)
            {
                Card newCard = CardManager.Instance.BuildCard(shopPrefab, deckManager.DeckChangesDeck, true);
                newCard.ShowDealersMark = true;
                shopCards.Add(newCard);
            }

            // Groups are queued modifier, equipment, encounter, monster, fortune, then shop, and
            // empty groups are skipped.
            if (modifierCards.Count > 0)
                alterations.Enqueue(new List<Card>(modifierCards));

            if (equipmentCards.Count > 0)
                alterations.Enqueue(new List<Card>(equipmentCards));

            if (encounterCards.Count > 0)
                alterations.Enqueue(new List<Card>(encounterCards));

            if (monsterCards.Count > 0)
                alterations.Enqueue(new List<Card>(monsterCards));

            if (fortuneCards.Count > 0)
                alterations.Enqueue(new List<Card>(fortuneCards));

            if (shopCards.Count > 0)
                alterations.Enqueue(new List<Card>(shopCards));
        }

        // Waits for any camera blend, then until 0.1 seconds of real time have passed since the
        // waits began; a longer blend skips the second wait.
        float time = Game.RealTime;
        while(CardCamera.Instance.IsActiveCameraBlending)
        {
            yield return null;
        }

        while (Game.RealTime - time < 0.1f)
        {
            yield return null;
        }

        // The starting deck's parent and local transform are saved because the wipe animation
        // reparents it to the dealer; they are restored after the spread.
        var startingDeckTransform = deckManager.StartingDeck.transform;
        var startingDeckParent = startingDeckTransform.parent;
        var startingDeckPosition = startingDeckTransform.localPosition;
        var startingDeckRotation = startingDeckTransform.localRotation;
        var startingDeckScale = startingDeckTransform.localScale;
        if (!firstCourtCard)
        {
            // Deck Changes
            var changesDeckTransform = deckManager.DeckChangesDeck.transform;
            // The first deck-changes animation reparents this deck to the dealer, so its transform
            // is saved here and put back after the alterations.
            var changesDeckParent = changesDeckTransform.parent;
            var changesDeckPosition = changesDeckTransform.localPosition;
            var changesDeckRotation = changesDeckTransform.localRotation;
            var changesDeckScale = changesDeckTransform.localScale;

            yield return StartCoroutine(DoAlterations(alterations, a_tranistion));
            Dealer.Instance.PlayAnimation(Dealer.Animation.DeckChangesEnd);
            // Leftover start option cards go into the starting deck; under Skip the add duration
            // is zeroed then restored, otherwise a half-second pause comes first.
            if (UIManager.Instance.StartOptions.Container.Cards.Count > 0)
            {
                float duration = deckManager.StartingDeck.AddCardDuration;
                if (a_tranistion.Skip)
                    deckManager.StartingDeck.AddCardDuration = 0;
                else
                    yield return new WaitForSeconds(0.5f);
                CardManager.Instance.DealCard(UIManager.Instance.StartOptions.Container, deckManager.StartingDeck);
                deckManager.StartingDeck.AddCardDuration = duration;
            }

            changesDeckTransform.parent = changesDeckParent;
            changesDeckTransform.localPosition = changesDeckPosition;
            changesDeckTransform.localRotation = changesDeckRotation;
            changesDeckTransform.localScale = changesDeckScale;
        }

        // The wipe's attach event moves the starting deck onto the dealer before the dungeon deck
        // is made and spread.
        yield return StartCoroutine(Dealer.Instance.PlayAnimation(Dealer.Animation.CardsWipe, OnDealerCardWipeAnimationEvent));

        DeckManager.Instance.MakeDungeonDeck();

        yield return StartCoroutine(DeckManager.Instance.SpreadStartingDeck(a_tranistion));

        startingDeckTransform.parent = startingDeckParent;
        startingDeckTransform.localPosition = startingDeckPosition;
        startingDeckTransform.localRotation = startingDeckRotation;
        startingDeckTransform.localScale = startingDeckScale;
        UIManager.Instance.HandsTween.Show();
        // Player hands are initialised only while the stat hand is still empty, so later dungeons
        // keep existing hands.
        if (deckManager.PlayerStatHand.Cards.Count == 0)
        {
            deckManager.PlayerStatHand.Init();
            deckManager.PlayerEquipmentHand.Init();
            deckManager.PlayerModifierHand.Init();
        }


        Dealer.Instance.PlayAnimation(Dealer.Animation.CardsDealtMap);
        // The second argument tells the map whether the current level is the dungeon's last.
        yield return StartCoroutine(Map.Instance.DoNewMap(a_dungeon.CurrentLevel.MapLayout, a_dungeon.LevelIndex == a_dungeon.DungeonLevels.Count - 1));
    }

    /// <summary>
    /// Clones the prefab under this manager at the local origin; callers still add levels and call
    /// Init.
    /// </summary>
    private Dungeon InstantiateDungeon(Dungeon a_dungeon)
    {
        Dungeon dungeon = Instantiate(a_dungeon) as Dungeon;
        dungeon.transform.parent = transform;
        dungeon.transform.localPosition = Vector3.zero;
        return dungeon;
    }

    private void CompleteDungeon(Dungeon a_dungeon)
    {
        Game.Instance.SetActiveGameState<GameState_Post>();
    }

    public void DestroyDungeon(Dungeon a_dungeon)
    {
        a_dungeon.OnDungeonComplete -= CompleteDungeon;
        a_dungeon.OnNewLevel -= NewLevel;
        Destroy(m_dungeon.gameObject);
    }

    /// <summary>
    /// Only the "attach" event acts, parenting the starting deck to the dealer's Prop1 node at its
    /// origin; other events are ignored.
    /// </summary>
    private void OnDealerCardWipeAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
    {
        switch (a_animationEvent.stringParameter)
        {
            case "attach":
                {
                    var deck = DeckManager.Instance.StartingDeck;
                    deck.transform.parent = Dealer.Instance.Model.FindAttachNode("Prop1");
                    deck.transform.localPosition = Vector3.zero;
                }
                break;

            default:
                break;
        }
    }


    /// <summary>
    /// Like the wipe handler but for the deck-changes deck, also resetting rotation; DoAlterations
    /// passes it only with the first animation.
    /// </summary>
    private void OnDealerDeckChangesStartEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
    {
        switch (a_animationEvent.stringParameter)
        {
            case "attach":
                {
                    var deck = DeckManager.Instance.DeckChangesDeck;
                    deck.transform.parent = Dealer.Instance.Model.FindAttachNode("Prop1");
                    deck.transform.localPosition = Vector3.zero;
                    deck.transform.localRotation = Quaternion.identity;
                }
                break;

            default:
                break;
        }
    }

    private void NewLevel()
    {
        StartCoroutine(DoNewLevel());
    }

    /// <summary>
    /// Clears the UI camera selection, discards the old layout, deals the new level's layout
    /// flagged if last, then focuses the map, each step awaited in turn.
    /// </summary>
    private IEnumerator DoNewLevel()
    {
        UISelectionManager.Instance.SetUICameraSelectedObject(null);

        yield return StartCoroutine(Map.Instance.DiscardMapLayout(true));
        yield return StartCoroutine(Map.Instance.DoNewMap(m_dungeon.CurrentLevel.MapLayout, m_dungeon.LevelIndex == m_dungeon.DungeonLevels.Count - 1));
        yield return StartCoroutine(Map.Instance.Focus());
    }

    /// <summary>
    /// Per queued group, plays a dealer animation unless skipping, the first with its own clip and
    /// attach handler, then deals that group.
    /// </summary>
    IEnumerator DoAlterations(Queue<List<Card>> a_alterations, ITransition a_transition)
    {
        bool first = true;
        while(a_alterations.Count > 0)
        {
            if ( !a_transition.Skip )
                yield return StartCoroutine(Dealer.Instance.PlayAnimation(first ? Dealer.Animation.DeckChangesStartFirst : Dealer.Animation.DeckChangesStart, first ? new AnimatorEvents.AnimationEventDelegate(OnDealerDeckChangesStartEvent) : null));
            yield return StartCoroutine(ApplyCurrentAlterations(a_alterations.Dequeue(), a_transition));
            first = false;
        }
    }

    IEnumerator ApplyCurrentAlterations(List<Card> a_alterations, ITransition a_transition)
    {
        if( a_alterations.Count > 0 )
        {
            // With n cards the layout starts at offset 1 - n, so 3 cards start at -2.
            HandLayout layout = DeckManager.Instance.DeckChangesContainer.Layout as HandLayout;
            if ( layout != null)
                layout.StartingOffset = -a_alterations.Count + 1;

            foreach (var card in a_alterations)
            {
                // Cards move into the display container half a second apart unless skipping, then
                // hold for one second.
                CardManager.Instance.DealCard(card.Container, DeckManager.Instance.DeckChangesContainer, card);
                if (!a_transition.Skip)
                    yield return new WaitForSeconds(0.5f);
            }

            if( !a_transition.Skip )
                yield return new WaitForSeconds(1f);
        }

        // Cards then go last first into the starting deck, or the modifier hand for modifier
        // cards; under Skip the add duration is zeroed per deal and no frame is waited.
        for (int i = a_alterations.Count - 1; i >= 0; i--)
        {
            var card = a_alterations[i];
            var targetContainer = DeckManager.Instance.StartingDeck;
            if (typeof(ModifierCard).IsAssignableFrom(card.GetType()))
                targetContainer = DeckManager.Instance.PlayerModifierHand;
            float duration = targetContainer.AddCardDuration;
            if (a_transition.Skip)
                targetContainer.AddCardDuration = 0;
            CardManager.Instance.DealCard(card.Container, targetContainer, card);
            targetContainer.AddCardDuration = duration;
            if( !a_transition.Skip )
                yield return null;
        }
    }
}
