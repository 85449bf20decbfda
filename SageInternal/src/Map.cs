/*
 * Builds and runs the dungeon map for each floor: a MapLayout prefab is copied, its usable nodes
 * become slots, and the slots are filled with encounter, stair, shop and boss cards dealt from the
 * encounter deck. DoNewMap runs CreateLayout, then FillLayout, then BeginMap in that order.
 * Clicking a slot runs ActivateSlot, which moves the player counter and either zooms the encounter
 * for examination or refocuses the map. CleanupEncounter and RepositionCards return cards
 * afterwards and pick the next initial selection. DiscardMapLayout can keep the last selected slot
 * so its cards carry over to the next map's entry.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Domain.Model.Data;
using UnityEngine;

public class Map : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened Map is the one every caller reaches.
    /// </summary>
    private static Map m_instance;

    [SerializeField] private List<EncounterCard> m_debugEncounterCardSequence = new List<EncounterCard>();
    [SerializeField] private PlayerCounter m_playerCounterPrefab;
    [SerializeField] private SimplePathFinder m_pathfinder;
    [SerializeField] private Transform m_layoutLocation;
    [SerializeField] private EncounterCard m_stairCardPrefab;
    [SerializeField] private ShopCardDescriptor[] m_shopCardPrefabs;
    [SerializeField] private Spice[] m_spicePrefabs;

    private MapLayout m_mapLayout;
    /// <summary>
    /// Non-null while an encounter card is zoomed for examination; OnSlotClicked ignores clicks
    /// until RepositionCards clears it.
    /// </summary>
    private MapLayoutSlot m_examinedSlot;
    /// <summary>
    /// Set by DiscardMapLayout when the selected slot is kept, then consumed and cleared by the
    /// next FillLayout.
    /// </summary>
    private MapLayoutSlot m_transitionPlayerSlot;
    private UISelectableGroup m_selectableGroup;
    private PlayerCounter m_playerCounter;
    private List<OnFillMapLayoutHandler> m_onFillMapLayoutBegin = new List<OnFillMapLayoutHandler>();
    private List<OnFillMapLayoutHandler> m_onFillMapLayoutEnd = new List<OnFillMapLayoutHandler>();
    private OnExamineEncounterCardHandler m_onExamineEncounterCard;
    private List<OnMapFocusHandler> m_onMapFocus = new List<OnMapFocusHandler>();
    /// <summary>
    /// Slot count carried toward shop placement across maps; FillLayout adds to it and takes
    /// ShopInterval off per shop placed, so leftovers roll into later maps.
    /// </summary>
    private int m_shopRemainder;
    /// <summary>
    /// Frame number of the last ActivateSlot call, used to detect two activations in one frame.
    /// </summary>
    private int m_slotActivatedFrame;

    public static Map Instance { get { return m_instance; } }
    public MapLayout MapLayout { get { return m_mapLayout; } }
    public UISelectableGroup SelectableGroup { get { return m_selectableGroup; } }
    public PlayerCounter PlayerCounter { get { return m_playerCounter; } }
    public List<OnFillMapLayoutHandler> OnFillMapLayoutBegin { get { return m_onFillMapLayoutBegin; } set { m_onFillMapLayoutBegin = value; } }
    public List<OnFillMapLayoutHandler> OnFillMapLayoutEnd { get { return m_onFillMapLayoutEnd; } set { m_onFillMapLayoutEnd = value; } }
    public OnExamineEncounterCardHandler OnExamineEncounterCard { get { return m_onExamineEncounterCard; } set { m_onExamineEncounterCard = value; } }
    public List<OnMapFocusHandler> OnMapFocus { get { return m_onMapFocus; } set { m_onMapFocus = value; } }
    public SimplePathFinder PathFinder { get { return m_pathfinder; } }
    public EncounterCard StairCardPrefab { get { return m_stairCardPrefab; } }
    public ShopCardDescriptor[] ShopCardPrefabs { get { return m_shopCardPrefabs; } }
    public Spice[] SpicePrefabs { get { return m_spicePrefabs; } }
    public int ShopRemainder { get { return m_shopRemainder; } set { m_shopRemainder = value; } }

    /// <summary>
    /// The counter is created hidden and is only shown once BeginMap runs.
    /// </summary>
    private void Awake()
    {
        m_instance = this;
        CreatePlayerCounter();
        m_selectableGroup = GetComponent<UISelectableGroup>();
    }

    private void CreatePlayerCounter()
    {
        m_playerCounter = Instantiate(m_playerCounterPrefab) as PlayerCounter;
        m_playerCounter.transform.parent = transform;
        m_playerCounter.Hide(true);
        m_playerCounter.OnMoveEvent += OnPlayerCounterMoved;
    }

    public void Reset()
    {
        m_shopRemainder = 0;
    }

    public IEnumerator DoNewMap(MapLayout a_mapLayout, bool a_isLastMap)
    {
        CreateLayout(a_mapLayout);
        yield return StartCoroutine(FillLayout(m_mapLayout, a_isLastMap));
        yield return StartCoroutine(BeginMap());
        Voice.Instance.PostTrigger(Voice.Trigger.NewMap);
    }

    /// <summary>
    /// Copies the layout prefab under this object at m_layoutLocation, creates a slot for every
    /// node that allows some category and deletes the rest. The loop runs backwards because nodes
    /// are removed from the list while iterating.
    /// </summary>
    public void CreateLayout(MapLayout a_layout)
    {
        MapLayout mapLayout = Instantiate(a_layout) as MapLayout;
        mapLayout.transform.parent = transform;
        mapLayout.transform.localScale = Vector3.one;
        mapLayout.transform.position = m_layoutLocation.position;
        mapLayout.transform.rotation = m_layoutLocation.rotation;

        m_mapLayout = mapLayout;
        for (int i = m_mapLayout.Nodes.Count - 1; i >= 0; i--)
        {
            MapLayoutNode node = m_mapLayout.Nodes[i];
            if (node.AllowedCategories != MapLayoutSlot.Category.None)
            {
                m_mapLayout.CreateSlot(node);
            }
            else
            {
                m_mapLayout.Nodes.Remove(node);
                // DestroyImmediate rather than Destroy, so the node is already gone when FindNodes
                // scans the layout's transform below.
                DestroyImmediate(node.gameObject);
            }
        }
        m_pathfinder.FindNodes(m_mapLayout.transform);
    }

    /// <summary>
    /// Handlers are stepped by hand with MoveNext rather than started, so each runs to its end in
    /// list order and whatever it yields is passed on by this coroutine.
    /// </summary>
    public IEnumerator FillLayout(MapLayout a_mapLayout, bool a_isLastMap)
    {
        foreach (OnFillMapLayoutHandler handler in m_onFillMapLayoutBegin)
        {
            IEnumerator handlerCoroutine = handler(a_mapLayout);
            while (handlerCoroutine.MoveNext())
                yield return handlerCoroutine.Current;
        }
        List<MapLayoutSlot> remainingSlots = new List<MapLayoutSlot>(a_mapLayout.Slots);

        // Example: 12 slots add 10 here; with a ShopInterval of 4, shopCount below is 10 / 4 = 2,
        // and after both shops are placed 10 - 8 = 2 stays for the next map.
        m_shopRemainder += remainingSlots.Count - 2; // do two less, to include any shop cards we move along from the start.
        MapLayoutSlot entrySlot = Instance.MapLayout.Entry;

        // A slot kept from the previous map hands its cards to the new entry instead of dealing a
        // fresh entrance stair.
        if (m_transitionPlayerSlot != null)
        {
            // Parenting the counter to the moving top card makes it travel with the card; it is
            // returned to the map once the animation ends.
            m_playerCounter.transform.parent = m_transitionPlayerSlot.TopCard.transform;
            string oldFlightPath = entrySlot.CardPositionFlightPath;
            // The entry's flight path is cleared during the transfer and restored after it.
            entrySlot.CardPositionFlightPath = string.Empty;

            // Always takes Cards[0], so the loop only ends because DealCard takes the card out of
            // the old slot.
            while (m_transitionPlayerSlot.Cards.Count > 0)
            {
                Card card = m_transitionPlayerSlot.Cards[0];
                if (card is StairCard)
                    (card as StairCard).Type = StairCard.StairType.Entrance;
                CardManager.Instance.DealCard(m_transitionPlayerSlot, entrySlot, card);
                card.CardTemplate.Darken = true;
            }

            m_transitionPlayerSlot = null;
            entrySlot.CardPositionFlightPath = oldFlightPath;
            yield return StartCoroutine(entrySlot.TopCard.MotionController.WaitForAnimation());
            m_playerCounter.transform.parent = transform;
        }
        else
        {
            StairCard entranceCard = FillLayoutSlot(entrySlot, m_stairCardPrefab) as StairCard;
            entranceCard.Type = StairCard.StairType.Entrance;
            entranceCard.CardTemplate.Darken = true;
        }

        remainingSlots.Remove(entrySlot);

        // The last map gets a boss in a random Boss-capable slot; other maps get an exit stair in
        // a random Stairs-capable slot. The boss card is the first one in the encounter deck whose
        // prefab category is Boss.
        if (a_isLastMap)
        {
            IEnumerable<MapLayoutSlot> slotsForBoss = remainingSlots.Where(s => (s.AllowedCategories & MapLayoutSlot.Category.Boss) != 0);

            int random = UnityEngine.Random.Range(0, slotsForBoss.Count());
            MapLayoutSlot slot = slotsForBoss.ElementAt(random);

            EncounterCard bossCard = DeckManager.Instance.EncounterDeck.Cards.First(c => (c as EncounterCard).EncounterPrefab.MapCategory == MapLayoutSlot.Category.Boss) as EncounterCard;
            FillLayoutSlot(slot, bossCard);
            remainingSlots.Remove(slot);
        }
        else
        {
            IEnumerable<MapLayoutSlot> slotsForStairs = remainingSlots.Where(s => (s.AllowedCategories & MapLayoutSlot.Category.Stairs) != 0);

            int random = UnityEngine.Random.Range(0, slotsForStairs.Count());
            MapLayoutSlot slot = slotsForStairs.ElementAt(random);

            StairCard exitCard = FillLayoutSlot(slot, m_stairCardPrefab) as StairCard;
            exitCard.Type = StairCard.StairType.Exit;
            remainingSlots.Remove(slot);
        }

        bool addShops = true;

        if (addShops)
        {
            int shopCount = m_shopRemainder / DungeonManager.Instance.ShopInterval;
            List<MapLayoutSlot> slotsForShops = remainingSlots.Where(s => (s.AllowedCategories & MapLayoutSlot.Category.Default) != 0).ToList();
            // Stops early when Default slots run out; m_shopRemainder is then reduced only for
            // shops actually placed.
            for (int i = 0; (i < shopCount) && (slotsForShops.Count > 0); ++i)
            {
                int random = UnityEngine.Random.Range(0, slotsForShops.Count);
                MapLayoutSlot slot = slotsForShops[random];
                FillLayoutSlot(slot, DungeonManager.Instance.Dungeon.NextShopCardPrefab);
                remainingSlots.Remove(slot);
                slotsForShops.RemoveAt(random);
                m_shopRemainder -= DungeonManager.Instance.ShopInterval;
            }
        }

        foreach (MapLayoutSlot slot in remainingSlots)
        {
            EncounterCard card = Instance.GetEncounterCardForSlot(slot, a_isLastMap);
            FillLayoutSlot(slot, card);
            // Fills one slot per frame.
            yield return null;
        }

        SetupSelectables();

        // Runs after every slot holds a card and is registered as selectable.
        a_mapLayout.LinkSlots();

        // Waits for each top card's deal animation before the end handlers run.
        foreach (MapLayoutSlot slot in a_mapLayout.Slots)
        {
            if (slot.TopCard != null) yield return StartCoroutine(slot.TopCard.MotionController.WaitForAnimation());
        }

        foreach (OnFillMapLayoutHandler handler in m_onFillMapLayoutEnd)
        {
            IEnumerator handlerCoroutine = handler(a_mapLayout);
            while (handlerCoroutine.MoveNext())
                yield return handlerCoroutine.Current;
        }
    }

    /// <summary>
    /// Each call adds one more OnSlotSelected subscription per slot; DiscardMapLayout removes it
    /// for each discarded slot.
    /// </summary>
    public void SetupSelectables()
    {
        foreach (MapLayoutSlot slot in Instance.MapLayout.Slots)
        {
            slot.Selectable.OnSelectEvent += OnSlotSelected;
            m_selectableGroup.Add(slot.Selectable as UISelectableItem);
        }
    }

    public IEnumerator BeginMap()
    {
        m_playerCounter.Hide(false);
        yield return StartCoroutine(m_playerCounter.MoveTo(Instance.MapLayout.Entry));
    }

    /// <summary>
    /// A completed slot is ignored only when it is also the last selected slot, so completed slots
    /// elsewhere can still be clicked to move there.
    /// </summary>
    public void OnSlotClicked(MapLayoutSlot a_slot)
    {
        if (m_examinedSlot == null) // can't click while examining a card
        {
            if (!a_slot.IsComplete || a_slot != m_mapLayout.LastSelectedSlot)
            {
                StartCoroutine(ActivateSlot(a_slot));
            }
        }
    }

    /// <summary>
    /// Reuses a_card if it is already in the encounter deck, otherwise builds a new copy into that
    /// deck, then deals it to the slot. A card bound for the entry slot gets its completion
    /// handling run with null before it is dealt, so the entry starts as a finished encounter.
    /// </summary>
    private Card FillLayoutSlot(MapLayoutSlot a_slot, EncounterCard a_card)
    {
        EncounterCard card = (DeckManager.Instance.EncounterDeck.Cards.Contains(a_card) ? a_card : CardManager.Instance.BuildCard(a_card, DeckManager.Instance.EncounterDeck) as EncounterCard);
        if (a_slot == Instance.MapLayout.Entry)
        {
            card.OnEncounterCompleted(null);
            a_slot.UpdateSlot();
        }
        CardManager.Instance.DealCard(DeckManager.Instance.EncounterDeck, a_slot, card);
        return card;
    }

    /// <summary>
    /// Selection stays blocked from here until Focus unlocks it, the player dies, or an examined
    /// encounter is resolved elsewhere.
    /// </summary>
    private IEnumerator ActivateSlot(MapLayoutSlot a_slot)
    {
        // A second activation in the same frame logs an error and pauses the editor.
        if (Time.frameCount == m_slotActivatedFrame)
        {
            Debug.LogError("map slot activation error! show this to alex or sam");
            Debug.Break();
        }
        m_slotActivatedFrame = Time.frameCount;
        Debug.Log("Activating Slot " + a_slot + " on frame " + Time.frameCount, a_slot);

        UISelectionManager.Instance.BlockSelection();

        // Starts at Count - 2 to walk every card beneath the top one; fortune and equipment cards
        // are zoomed in turn, and each step waits until the zoom and compare containers are empty
        // again.
        for (int i = a_slot.Cards.Count - 2; i >= 0; --i)
        {
            Card card = a_slot.Cards[i];
            if (typeof(FortuneCard).IsAssignableFrom(card.GetType()) || typeof(EquipmentCard).IsAssignableFrom(card.GetType()))
                DeckManager.Instance.ZoomContainer.ZoomCard(card, card.Container, OnZoomContinue);
            while (DeckManager.Instance.ZoomContainer.Cards.Count > 0 || DeckManager.Instance.CardCompareContainer.Cards.Count > 0)
                yield return null;
        }

        if(a_slot.TopCard != null && a_slot.TopCard is EncounterCard)
        {
            a_slot.ApplySpices();

            EncounterCard encounterCard = a_slot.TopCard as EncounterCard;
            // Repeatable encounters never re-examine on the entry slot.
            bool canRepeat = encounterCard.CanRepeat && a_slot != m_mapLayout.Entry;
            // Example: a completed, non-repeatable card gives examine = false, so the counter just
            // moves and Focus runs; an incomplete card on a locked slot is not examined either.
            bool examine = (!encounterCard.Complete || (canRepeat)) && a_slot.IsUnlocked;

            if (examine)
            {
                Dealer.Instance.PlayAnimation(Dealer.Animation.SelectEncounter);
            }

            // Recorded before the counter moves, so PreviousSlot holds where the player came from.
            m_mapLayout.PreviousSlot = m_mapLayout.LastSelectedSlot;
            m_mapLayout.LastSelectedSlot = a_slot;
            if (m_playerCounter.transform.position != a_slot.transform.position) // only move if we haven't moved already (we may have moved because the slot is an exit from the dungeon, and the player has already moved to the next dungeon's map)
            {
                yield return StartCoroutine(m_playerCounter.MoveTo(a_slot));
            }

            // Health is checked after moving; at zero or below the player dies of starvation
            // instead of entering the encounter.
            if (Player.Instance.Health > 0)
            {
                if (examine)
                {
                    ExamineEncounterCard(a_slot, encounterCard);
                }
                else
                {
                    yield return StartCoroutine(Focus());
                }
            }
            else
            {
                UISelectionManager.Instance.UnlockGroup();
                Player.Instance.Die(PlayerDeathType.Starvation);
            }
        }
    }

    /// <summary>
    /// The zoom's continue action activates the card, and the examine hook runs after the zoom has
    /// started.
    /// </summary>
    private void ExamineEncounterCard(MapLayoutSlot a_slot, EncounterCard a_card)
    {
        Action<Card> continueCallback = (Card c) => { OnZoomActivate(c); };
        DeckManager.Instance.ZoomContainer.ZoomCard(a_card, a_slot, continueCallback);
        m_examinedSlot = a_slot;
        m_examinedSlot.ActiveCard = a_card;
        if (m_onExamineEncounterCard != null)
        {
            m_onExamineEncounterCard(a_slot, a_card);
        }
    }

    /// <summary>
    /// Callback for fortune and equipment cards zoomed by ActivateSlot: continuing lets the card
    /// activate, cancelling sends it to its discard deck.
    /// </summary>
    private void OnZoomContinue(Card a_card)
    {
        a_card.ZoomActivate(OnZoomActivate, OnZoomCancel);
    }

    private void OnZoomActivate(Card a_card)
    {
        a_card.Activate();
    }

    private void OnZoomCancel(Card a_card)
    {
        CardManager.Instance.DealCard(a_card.Container, DeckManager.Instance.GetDiscardDeck(a_card), a_card);
    }

    /// <summary>
    /// Refreshes every slot, runs the focus handlers in order, hands input back to the map's
    /// selectable group and saves progress.
    /// </summary>
    public IEnumerator Focus()
    {
        foreach (MapLayoutSlot slot in m_mapLayout.Slots)
        {
            slot.UpdateSlot();
        }
        foreach (OnMapFocusHandler handler in m_onMapFocus)
        {
            IEnumerator handlerCoroutine = handler();
            while (handlerCoroutine.MoveNext())
                yield return handlerCoroutine.Current;
        }
        UISelectionManager.Instance.UnlockGroup();
        UISelectionManager.Instance.SetSelectableGroup(SelectableGroup, true, false);
        ProfileManager.Instance.SaveProgress();
    }

    /// <summary>
    /// Puts the active card back into the examined slot, discards everything left in the encounter
    /// container, ends examination, then waits for slot card animations before refreshing slots.
    /// </summary>
    public IEnumerator RepositionCards()
    {
        CardContainer encounterContainer = DeckManager.Instance.EncounterContainer;
        if (m_examinedSlot != null) { m_examinedSlot.RecallActiveCard(); }
        while (encounterContainer.Cards.Count > 0)
        {
            CardManager.Instance.DealCard(encounterContainer, DeckManager.Instance.GetDiscardDeck(encounterContainer.TopCard));
        }

        m_examinedSlot = null;

        foreach (MapLayoutSlot slot in m_mapLayout.Slots)
        {
            if (slot.TopCard != null) yield return StartCoroutine(slot.TopCard.MotionController.WaitForAnimation());
        }

        UpdateSlots();
    }

    public void UpdateSlots()
    {
        foreach (MapLayoutSlot slot in m_mapLayout.Slots)
        {
            slot.UpdateSlot();
        }

        UpdateInitialSelection();
    }

    /// <summary>
    /// Chooses which slot is highlighted first: unlocked, incomplete slots other than the last
    /// selected one, narrowed to those with the shortest path from it.
    /// </summary>
    public void UpdateInitialSelection()
    {
        List<MapLayoutSlot> possibleSlots = new List<MapLayoutSlot>();
        foreach (MapLayoutSlot slot in m_mapLayout.Slots)
        {
            if (slot != m_mapLayout.LastSelectedSlot && slot.IsUnlocked && !slot.IsComplete)
            {
                possibleSlots.Add(slot);
            }
        }

        // paths, closest to last selected slot
        int closestPathCount = int.MaxValue;
        // Backward pass: a strictly shorter path drops every entry after i, which were all longer.
        // Example: counts 3, 2, 2, 4 at indices 0 to 3 leave only the two slots with count 2.
        for (int i = possibleSlots.Count - 1; i >= 0; i--)
        {
            MapLayoutSlot slot = possibleSlots[i];
            List<SimplePathNode> path = m_pathfinder.FindPath(m_mapLayout.LastSelectedSlot.SimplePathNode, slot.SimplePathNode);
            if (path.Count <= closestPathCount)
            {
                if (path.Count < closestPathCount)
                {
                    int removeCount = (possibleSlots.Count - (i + 1));
                    possibleSlots.RemoveRange(i + 1, removeCount);
                }
                closestPathCount = path.Count;
            }
            else
            {
                possibleSlots.RemoveAt(i);
            }
        }

        // left to right, from last selected slot
        int lastX = int.MinValue;
        int lastY = int.MaxValue;
        // After any removal, i is reset so the scan restarts from the end with lastX and lastY
        // kept; visited x values must then never fall and y values at equal x never rise, so index
        // 0 ends with the greatest x offset and, among those, the smallest y.
        for (int i = possibleSlots.Count - 1; i >= 0; i--)
        {
            MapLayoutSlot slot = possibleSlots[i];
            Vector2 offset = slot.GridPosition - m_mapLayout.LastSelectedSlot.GridPosition;

            int x = Mathf.RoundToInt(offset.x);
            if(x >= lastX)
            {
                if (x > lastX)
                {
                    lastY = int.MaxValue;
                }
                lastX = x;

                int y = Mathf.RoundToInt(offset.y);
                if(y <= lastY)
                {
                    lastY = y;
                }
                else
                {
                    possibleSlots.RemoveAt(i);
                    i = possibleSlots.Count;
                }
            }
            else
            {
                possibleSlots.RemoveAt(i);
                i = possibleSlots.Count;
            }
        }

        MapLayoutSlot targetSlot = possibleSlots.FirstOrDefault();
        if (targetSlot != null) // we've found a slot to select
        {
            // Selects the neighbour one step toward the chosen slot rather than the slot itself.
            targetSlot = GetNextSlot(targetSlot);
            m_selectableGroup.InitialSelection = targetSlot.Selectable;
        }
        else // no slots to select
        {
            // Falls back to the last selected slot when nothing is reachable.
            m_selectableGroup.InitialSelection = m_mapLayout.LastSelectedSlot.Selectable;
        }
    }

    // get the next slot in a path, to use as a selectable - the next slot towards the target slot
    private MapLayoutSlot GetNextSlot(MapLayoutSlot a_targetSlot)
    {
        MapLayoutSlot fromSlot = m_mapLayout.LastSelectedSlot;
        Vector2 rightPos    = fromSlot.GridPosition + Vector2.right;
        Vector2 downPos     = fromSlot.GridPosition - Vector2.up;
        Vector2 leftPos     = fromSlot.GridPosition - Vector2.right;
        Vector2 upPos       = fromSlot.GridPosition + Vector2.up;

        MapLayoutSlot rightSlot     = m_mapLayout.GetSlot(rightPos);
        MapLayoutSlot downSlot      = m_mapLayout.GetSlot(downPos);
        MapLayoutSlot leftSlot      = m_mapLayout.GetSlot(leftPos);
        MapLayoutSlot upSlot        = m_mapLayout.GetSlot(upPos);

        int rightDist   = GetDistance(rightSlot, a_targetSlot);
        int downDist    = GetDistance(downSlot, a_targetSlot);
        int leftDist    = GetDistance(leftSlot, a_targetSlot);
        int upDist      = GetDistance(upSlot, a_targetSlot);

        if (rightDist <= downDist && rightDist <= leftDist && rightDist <= upDist) return rightSlot;
        if (downDist <= leftDist && downDist <= upDist) return downSlot;
        if (leftDist <= upDist) return leftSlot;
        return upSlot;
    }

    /// <summary>
    /// Distance is the node count of the path the pathfinder returns between the two slots.
    /// </summary>
    private int GetDistance(MapLayoutSlot a_fromSlot, MapLayoutSlot a_toSlot)
    {
        if (a_fromSlot == null)
        {
            return int.MaxValue;
        }

        List<SimplePathNode> path = Instance.PathFinder.FindPath(a_fromSlot.SimplePathNode, a_toSlot.SimplePathNode);
        return path.Count;
    }

    /// <summary>
    /// True for a complete slot at that grid position when it is the last selected slot or cannot
    /// hold stairs; an empty position gives false.
    /// </summary>
    public bool CheckSlotCompletion(Vector2 a_gridPosition)
    {
        MapLayoutSlot slot = m_mapLayout.GetSlot(new Vector2(a_gridPosition.x, a_gridPosition.y));
        return slot != null && slot.IsComplete && (slot == m_mapLayout.LastSelectedSlot || (slot.AllowedCategories & MapLayoutSlot.Category.Stairs) == 0);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Draws a Default-category encounter card from the encounter deck; if the card found lives in
    /// another container, it is moved back and has Complete and Flipped reset.
    /// </summary>
    public EncounterCard GetEncounterCardForSlot(MapLayoutSlot a_slot, bool a_isLastMap)
    {
        EncounterCard card = CardManager.Instance.GetCardFromDeck(DeckManager.Instance.EncounterDeck, c => typeof(EncounterCard).IsAssignableFrom(c.GetType()) && (c as EncounterCard).EncounterPrefab.MapCategory == MapLayoutSlot.Category.Default).Card as EncounterCard;
        if (card.Container != DeckManager.Instance.EncounterDeck)
        {
            Debug.LogError("GetEncounterCardForSlot - no encounter card found in deck, something has gone wrong! Card found in " + card.Container, card.Container);
            CardManager.Instance.DealCard(card.Container, DeckManager.Instance.EncounterDeck, card);
            card.Complete = false;
            card.Flipped = false;
        }

        return card;
    }

    private void OnSlotSelected(UISelectable a_selectable, bool a_selected)
    {
        foreach (MapLayoutSlot slot in m_mapLayout.Slots)
        {
            slot.UpdateSlot();
        }
    }

    /// <summary>
    /// With a_keepSelectedSlot, the last selected slot keeps its cards and is stored for the next
    /// FillLayout; every other slot is emptied into discard decks one card per frame before the
    /// layout object is destroyed.
    /// </summary>
    public IEnumerator DiscardMapLayout(bool a_keepSelectedSlot)
    {
        if (m_mapLayout != null)
        {
            foreach (MapLayoutSlot slot in m_mapLayout.Slots)
            {
                if (a_keepSelectedSlot && slot == m_mapLayout.LastSelectedSlot)
                {
                    m_transitionPlayerSlot = slot;
                }
                else
                {
                    slot.Selectable.OnSelectEvent -= OnSlotSelected;
                    while (slot.Cards.Count > 0)
                    {
                        CardManager.Instance.DealCard(slot, DeckManager.Instance.GetDiscardDeck(slot.TopCard));
                        yield return null;
                    }
                }
            }

            Destroy(m_mapLayout.gameObject);
            m_mapLayout = null;
        }
    }

    /// <summary>
    /// Death by wounds ends here; otherwise an unfinished last encounter is activated again without
    /// waiting for it.
    /// </summary>
    public IEnumerator CleanupEncounter() // the current encounter is over (starved or encounter completed)
    {
        yield return StartCoroutine(RepositionCards());

        if(Player.Instance.Health <= 0f)
        {
           Player.Instance.Die(PlayerDeathType.Wounds);
           yield break;
        }

        EncounterCard lastEncounter = MapLayout.LastSelectedSlot.TopCard as EncounterCard;
        if (lastEncounter != null && !lastEncounter.Complete)
        {
            StartCoroutine(ActivateSlot(MapLayout.LastSelectedSlot));
        }
    }

    /// <summary>
    /// Every counter move refreshes slots and the initial selection.
    /// </summary>
    private void OnPlayerCounterMoved(MapLayoutSlot a_slot)
    {
        UpdateSlots();
    }

    [Serializable]
    public class ShopCardDescriptor
    {
        public EncounterCard Prefab;
        public int Level;
        /// <summary>
        /// Not serialized, so it is not stored with the prefab descriptor and starts at zero.
        /// </summary>
        [NonSerialized] public int Count;
    }

    /// <summary>
    /// FillLayout runs these before and after filling, and Focus runs the focus handlers; the
    /// examine handler is a single delegate called when an encounter is zoomed.
    /// </summary>
    public delegate IEnumerator OnFillMapLayoutHandler(MapLayout a_mapLayout);
    public delegate void OnExamineEncounterCardHandler(MapLayoutSlot a_slot, EncounterCard a_card);
    public delegate IEnumerator OnMapFocusHandler();
}
