/*
 * Keeps a scene-wide registry of card prefabs indexed by id, and builds, finds and moves card
 * instances between containers. Awake publishes the instance, indexes the prefabs and flight
 * paths, and logs a count per card category. GetCardFromDeck and GetCardsFromDeck search in three
 * tiers: the container, then its refill container, then the player's card set, where matches are
 * built fresh. ShowDrawCard animates a chosen draw, and every DealCard overload funnels into
 * AddRemoveCard. Materials and random cards are chosen by testing a card's runtime type against a
 * fixed order of card classes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Domain.Model.Data;

/// <summary>
/// Instance is assigned in Awake, so a second CardManager in a scene replaces the reference with
/// whichever Awake runs last.
/// </summary>
public class CardManager : MonoBehaviour 
{
	/// <summary>
	/// Each of the six curves defaults to a flat line at 0 between time 0 and 1, so any axis left
	/// unedited in the inspector adds no offset or rotation.
	/// </summary>
	[System.Serializable]
	public class CardFlightPath
	{
		public string Name;
		public bool UseWorldAxes;
		public AnimationCurve X = AnimationCurve.Linear(0, 0, 1, 0);
		public AnimationCurve Y = AnimationCurve.Linear(0, 0, 1, 0);
		public AnimationCurve Z = AnimationCurve.Linear(0, 0, 1, 0);
		public AnimationCurve Pitch = AnimationCurve.Linear(0, 0, 1, 0);
		public AnimationCurve Yaw = AnimationCurve.Linear(0, 0, 1, 0);
		public AnimationCurve Roll = AnimationCurve.Linear(0, 0, 1, 0);
	}
	
	/// <summary>
	/// Prefab list indexed by AddCardsToDictionary; a card whose id is already taken stays out of
	/// the lookup.
	/// </summary>
	[SerializeField] Card[] m_cards;
	[SerializeField] CardFlightPath[] m_cardFlightPaths;
	/// <summary>
	/// Flight path name exposed through DrawCardEventResultFlightPath; resolve it with
	/// GetCardFlightPath.
	/// </summary>
	[SerializeField] string m_drawCardEventResultFlightPath;
	
	[SerializeField] Material m_supplyCardFrontMaterial;
	[SerializeField] Material m_painCardFrontMaterial;

	[SerializeField] Material m_encounterCardBackMaterial;
	[SerializeField] Material m_monsterCardBackMaterial;
	[SerializeField] Material m_equipmentBackMaterial;
	[SerializeField] Material m_supplyBackMaterial;
	[SerializeField] Material m_painBackMaterial;
	[SerializeField] Material m_modifierCardBackMaterial;
	[SerializeField] Material m_chanceCardBackMaterial;
	[SerializeField] Material m_shopCardBackMaterial;
	[SerializeField] Material m_upgradeCardBackMaterial;
	
	[SerializeField] ChanceCard m_successCard;
	[SerializeField] ChanceCard m_hugeSuccessCard;
	[SerializeField] ChanceCard m_failureCard;
	[SerializeField] ChanceCard m_hugeFailureCard;

    /// <summary>
    /// Evaluated with the running deal count as time, so the pause between deals can change as a
    /// draw goes on; for example, a curve falling from 0.2 at 0 to 0.05 at 10 makes later deals
    /// faster.
    /// </summary>
    [SerializeField] AnimationCurve m_drawSpeed;
    
  	private static CardManager m_instance;
	public static CardManager Instance 
    {
		get { return m_instance; }
	}
	
	public Card[] Cards 
    {
		get { return m_cards; }
	}
	
	/// <summary>
	/// Keyed by CardData.Id; AddCardsToDictionary rebuilds it, and all the typed dictionary
	/// properties below are filtered from it.
	/// </summary>
	private Dictionary<string, Card> m_cardsById = new Dictionary<string, Card>();
	/// <summary>
	/// A new dictionary is built by a full scan on every read, so callers that use it repeatedly
	/// should keep the result.
	/// </summary>
	public Dictionary<string, EncounterCard> EncounterCards 
    {
		get 
        {
			return m_cardsById.Where(c => c.Value is EncounterCard).ToDictionary(k => k.Key, v => v.Value as EncounterCard);
		}
	}
	
	public Dictionary<string, MonsterCard> MonsterCards 
    {
		get 
        {
			return m_cardsById.Where(c => c.Value is MonsterCard).ToDictionary(k => k.Key, v => v.Value as MonsterCard);
		}
	}
	
	public Dictionary<string, EquipmentCard> EquipmentCards 
    {
		get 
        {
			return m_cardsById.Where(c => c.Value is EquipmentCard).ToDictionary(k => k.Key, v => v.Value as EquipmentCard);
		}
	}
	
	/// <summary>
	/// Which cards count as supply, and as pain in PainCards below, is decided by FortuneCard's
	/// static checks, not by a type test here.
	/// </summary>
	public Dictionary<string, FortuneCard> SupplyCards 
    {
		get 
        {
			return m_cardsById.Where(c => FortuneCard.IsSupplyCard(c.Value)).ToDictionary(k => k.Key, v => v.Value as FortuneCard);
		}
	}
	
	public Dictionary<string, FortuneCard> PainCards 
    {
		get 
        {
			return m_cardsById.Where(c => FortuneCard.IsPainCard(c.Value)).ToDictionary(k => k.Key, v => v.Value as FortuneCard);
		}
	}
	
    private Dictionary<string, CardFlightPath> m_cardFlightPathsByName = new Dictionary<string, CardFlightPath>();
    /// <summary>
    /// Scratch list that lets InstantiateCard ask a layout for the placement of one card alone; it
    /// is cleared after each use.
    /// </summary>
    private List<Card> m_buildCardList = new List<Card>();
    public ChanceCard SuccessCard { get { return m_successCard; } }
    public ChanceCard HugeSuccessCard { get { return m_hugeSuccessCard; } }
    public ChanceCard FailureCard { get { return m_failureCard; } }
    public ChanceCard HugeFailureCard { get { return m_hugeFailureCard; } }
    public string DrawCardEventResultFlightPath { get { return m_drawCardEventResultFlightPath; } }

	void Awake ()
	{
		m_instance = this;
        
		// The index must be built before the breakdown, which reads its values.
		AddCardsToDictionary();
		
		PrintCardListBreakdown(m_cardsById.Values.ToList(), "All Cards");
		
		for (int i = 0; i < m_cardFlightPaths.Length; i ++) 
        {
			CardFlightPath path = m_cardFlightPaths[i];
            // Dictionary.Add throws on a repeated Name, so two paths with the same name stop Awake
            // here, after the instance and card index are already set.
            m_cardFlightPathsByName.Add(path.Name, path);
		}
	}
	
	/// <summary>
	/// Clears and refills the id lookup from m_cards; the first card with a given id wins, and
	/// later ones are only logged.
	/// </summary>
	public void AddCardsToDictionary() 
    {
		m_cardsById.Clear();
		
		foreach (Card c in m_cards) 
        {
            // An empty id is only logged; the card still goes through the lookup below.
            if (string.IsNullOrEmpty(c.CardData.Id))
            {
                Debug.LogError(c.gameObject + " has no Id!");
            }

			if (m_cardsById.ContainsKey(c.CardData.Id)) 
            {
				// Keys are unique, so this yields at most one entry: the card registered first,
				// whose name is logged next to the error.
				var duplicates = m_cardsById.Where(x => x.Value.CardData.Id == c.CardData.Id);
				Debug.LogError("Card Dictionary already contains card with id: " + c.CardData.Id);
				foreach (var card in duplicates)
				{
					Debug.LogError(card.Value.name);
				}
			}
			else 
            {
				m_cardsById.Add(c.CardData.Id, c);
			}
		}
	}
	
	/// <summary>
	/// Returns null for an unknown name, because TryGetValue leaves the out value at its default.
	/// </summary>
	public CardFlightPath GetCardFlightPath(string a_name) 
    {
		CardFlightPath result;
		m_cardFlightPathsByName.TryGetValue(a_name, out result);
		return result;
	}
	
	/// <summary>
	/// Returns one DrawCardInfo of (card, target container, container the card is in), or null when
	/// no tier has a matching card.
	/// </summary>
	public DrawCardInfo GetCardFromDeck(CardContainer a_container, System.Func<Card, bool> conditions = null)
	{
		if (conditions == null) conditions = delegate(Card c) { return true; };
		
		// LastOrDefault scans from the end, which is the top of the deck, so the top-most matching
		// card is taken.
		Card card = a_container.Cards.LastOrDefault(c => conditions(c));
		if (card != null) 
        {
            return new DrawCardInfo(card, a_container, a_container);
		} 
        else 
        {
            if (a_container.RefillContainer != null)
            {
                Debug.LogWarning("Unable to find appropriate card in " + a_container.gameObject.name +", looking in discard deck.");
                
                // Cards flagged InstantiatedOnDemand are skipped here, and the pick among the rest
                // is random rather than top-most.
                List<Card> discardCards = a_container.RefillContainer.Cards.Where(c => conditions(c) && c.InstantiatedOnDemand == false).ToList();
                if (discardCards.Count > 0)
                {
                    Debug.Log("Found " + discardCards[discardCards.Count - 1] + " in " + a_container.RefillContainer.gameObject.name);
                    return new DrawCardInfo(discardCards[Random.Range(0, discardCards.Count)], a_container, a_container.RefillContainer);
                }
            }
           
            CardSet cardSet = Player.Instance.CardSet;
            Debug.LogWarning("Unable to find appropriate card in discard deck, looking in card set.");
            
            // Only the first matching card set entry is used; its id is built into a new instance
            // that is added to a_container.
            List<Card> unusedCards = cardSet.Cards.Where(c => conditions(c)).Cast<Card>().ToList();
            if (unusedCards.Count > 0)
            {
                float duration = a_container.AddCardDuration;
                // The add duration is zero only for this build, so the built card enters the
                // container with no add time, then the old value is restored.
                a_container.AddCardDuration = 0f;
                Card c = BuildCard(new CardData(unusedCards[0].CardData.Id), a_container, true);
                a_container.AddCardDuration = duration;
                Debug.Log("Built " + c + " from card set");
                return new DrawCardInfo(c, a_container, a_container);
            }
           
            return null;
        }        
	}
	
	/// <summary>
	/// Returns up to a_num results, possibly fewer: container cards top-down first, then random
	/// refill cards, then cards built from the card set. Example: a_num 3, one valid container
	/// card, one valid refill card, five valid set cards gives one from each tier.
	/// </summary>
	public List<DrawCardInfo> GetCardsFromDeck(CardContainer a_container, int a_num, System.Func<Card, bool> a_conditions = null) 
    {
		List<DrawCardInfo> result = new List<DrawCardInfo>();

		// Zero or negative counts return an empty list before any container is read.
		if (a_num <= 0) 
        {
			return result;
		}
		
		if (a_conditions == null) 
        {
			a_conditions = delegate(Card c) { return true; };
		}

        List<Card> containerValidCards = a_container.Cards.Where(a_conditions).ToList();
        // Walking from the last index yields the top of the deck first.
        for (int i = containerValidCards.Count - 1; i >= 0; i--)
        {
            result.Add(new DrawCardInfo(containerValidCards[i], a_container, a_container));
			
			if (result.Count == a_num) 
            {
				return result;
			}
        }
		
        // if the container has valid cards, then its going to try and draw from the top of the deck (last index)
        // if the container doesn't, then it will end up drawing from the refill container
        // so we want to check for validity at the draw step, not at the container
		if (a_container.RefillContainer != null) 
        {
			List<Card> refillerValidCards = a_container.RefillContainer.Cards.Where(c => a_conditions(c)).ToList();
			
			// Each refill card is removed from the candidate list once chosen, so none is returned
			// twice.
			while (refillerValidCards.Count > 0) 
            {
				int index = Random.Range(0, refillerValidCards.Count);
				result.Add(new DrawCardInfo(refillerValidCards[index], a_container, a_container.RefillContainer));
				refillerValidCards.RemoveAt(index);
				
				if (result.Count == a_num) 
                {
					return result;
				}
			}
		}

        CardSet cardSet = Player.Instance.CardSet;

        // build cards from the card set    
        List<Card> unusedCards = cardSet.Cards.Where(c => a_conditions(c)).Cast<Card>().ToList();

		// The old duration is restored on both exits, the early return inside the loop and the
		// fall-through after it.
		float oldDuration = a_container.AddCardDuration;
		a_container.AddCardDuration = 0f;
		while (unusedCards.Count > 0) 
        {
			int index = Random.Range(0, unusedCards.Count);
			// Unlike container and refill results, which are only described, built cards are added
			// to a_container at once.
			Card c = BuildCard(new CardData(unusedCards[index].CardData.Id), a_container, true);
            
			result.Add(new DrawCardInfo(c, a_container, a_container));
			unusedCards.RemoveAt(index);
			
			if (result.Count == a_num) 
            {
				a_container.AddCardDuration = oldDuration;
				return result;
			}
		}
		a_container.AddCardDuration = oldDuration;

		return result;
	}
    
    /// <summary>
    /// Coroutine that deals cards until the chosen card reaches its draw container. When the card
    /// came from the refill container, the source is first emptied, refilled, restocked, sorted and
    /// given the chosen card on top, so the card is dealt right after.
    /// </summary>
    public IEnumerator ShowDrawCard(DrawCardInfo a_drawCardInfo)
    {
        // One counter runs across both dealing phases, so the draw-speed curve continues rather
        // than restarting.
        int drawCounter = 0;
        DeckManager deckManager = DeckManager.Instance;

        CardContainer sourceContainer = a_drawCardInfo.SourceContainer;
        CardContainer drawContainer = deckManager.GetDrawContainer(a_drawCardInfo.Card.CardType);

        if (a_drawCardInfo.Card != null)             
        {
			// clear out the rest of the source container
			if (a_drawCardInfo.UsedContainer == sourceContainer.RefillContainer && sourceContainer.RefillContainer != null)
            {
                bool oldAutoRefill = sourceContainer.AutoRefill;
                // AutoRefill is off only while the source is emptied and is restored once its list
                // is empty.
                sourceContainer.AutoRefill = false;

                // deal out the rest of the cards of the deck
                while (sourceContainer.Cards.Count > 0)
                {
                    CardManager.Instance.DealCard(sourceContainer, drawContainer);
                    // Each deal yields one frame and then the curve's delay for the current count.
                    yield return null;    

                    float delay = m_drawSpeed.Evaluate(drawCounter);
                    yield return new WaitForSeconds(delay);
                    drawCounter++;
                }

                sourceContainer.AutoRefill = oldAutoRefill;

                // we're going to wait until the draw container is done, because otherwise we end
                // up with weird ordering of the cards when they refill
                yield return StartCoroutine(drawContainer.WaitForCardTransitions());

                // refill
                // this will cause the used cards to go to the top of the deck, with the card we're about to draw at the top, that's why we cleared it out first
                sourceContainer.Refill();

                // return the cards back to the deck
                while (drawContainer.Cards.Count > 0) 
                {
                    // These moves do not yield, so every card returns to the source in a single
                    // frame; the visible motion comes from RepositionCards below.
                    CardManager.Instance.DealCard(drawContainer, sourceContainer);
                }

                sourceContainer.SortByDifficulty();   
                // Index Count is the end of the list, the top of the deck, so the deal loop below
                // moves the chosen card on its first pass.
                sourceContainer.MoveCardIndex(a_drawCardInfo.Card, sourceContainer.Cards.Count);

                // reposition
                sourceContainer.RepositionCards();

                // we also want to wait until the deck has started refilling, because it kind of looks odd with the card about to be drawn suddenly fly back to the deck
                yield return StartCoroutine(sourceContainer.WaitForCardTransitions());
                yield return new WaitForSeconds(0.5f);
            }

            
			// keep dealing cards out until the target card has been drawn
            bool keepDealing = true;
			// The top-card check runs before each deal, so the deal that moves the chosen card is
			// the last; if it sits third from the top, three cards are dealt.
			while (keepDealing)
			{   
				// Reads the card's current container on every pass, so it still works after the
				// refill branch has moved it.
				if (a_drawCardInfo.Card.Container.TopCard == a_drawCardInfo.Card)
				{
					keepDealing = false;
				}
				
				CardManager.Instance.DealCard(a_drawCardInfo.Card.Container, deckManager.GetDrawContainer(a_drawCardInfo.Card.CardType));
				
				yield return null;     

                float delay = m_drawSpeed.Evaluate(drawCounter);
                yield return new WaitForSeconds(delay);
                drawCounter++;
			}
        }        
    }
	
	/// <summary>
	/// Looks up the prefab by id and passes the given data on, so the built card uses that data
	/// rather than a fresh CardData.
	/// </summary>
	public Card BuildCard(CardData a_cardData, CardContainer a_targetContainer, bool a_addToContainer)
    {
        Card cardPrefab = GetCardById(a_cardData.Id);
		
        return BuildCard(cardPrefab, a_targetContainer, a_addToContainer, a_cardData);
	}

    public Card BuildCard(Card a_cardPrefab, CardContainer a_targetContainer, bool a_addToContainer = true, CardData a_cardData = null)
    {
        return InstantiateCard(a_cardPrefab, a_targetContainer, a_addToContainer, a_cardData, false);
    }
	
    public Card BuildCard2D(Card a_cardPrefab, CardContainer a_targetContainer, bool a_addToContainer, CardData a_cardData = null)
    {
        return InstantiateCard(a_cardPrefab, a_targetContainer, a_addToContainer, a_cardData, true);
    }

    /// <summary>
    /// Common path for 3D and 2D builds: instantiate, strip editor templates, place at the
    /// container's layout target, Build with data, and optionally add to the container.
    /// </summary>
    private Card InstantiateCard(Card a_cardPrefab, CardContainer a_targetContainer, bool a_addToContainer, CardData a_cardData, bool a_use2D)
    {
        // instantiate card
        Card card = Instantiate(a_cardPrefab) as Card;
        
        // Instantiate appends "(Clone)" to the name; the prefab name is restored.
        card.gameObject.name = a_cardPrefab.name;
        
        // remove editor card templates
        CardTemplate[] editorTemplates = card.gameObject.GetComponentsInChildren<CardTemplate>(true);
        foreach (CardTemplate t in editorTemplates)
        {
            Destroy(t.gameObject);
        }
        
        if (a_targetContainer != null) 
        {
            // The layout is asked to place the card as if it were alone in the container; the card
            // is parented so the values are in container space, then unparented, keeping that
            // world pose.
            m_buildCardList.Add(card);

            //put it into the container
            card.transform.parent = a_targetContainer.transform;
            card.transform.localPosition = a_targetContainer.Layout.GetCardTargetPosition(card, m_buildCardList);
            card.transform.localRotation = a_targetContainer.Layout.GetCardTargetRotation(card, m_buildCardList);
            card.transform.localScale = a_targetContainer.Layout.GetCardTargetScale(card, m_buildCardList);
            
            card.transform.parent = null;
            m_buildCardList.Clear();
        }

        // Without supplied data, the card is built from a new CardData holding only the prefab's
        // id.
        CardData data = a_cardData != null ? a_cardData : new CardData(a_cardPrefab.CardData.Id);
        card.Build(data, a_use2D);
    
        if (a_addToContainer) 
        {
            // The container gets the card only after Build, so it never holds an unbuilt card.
            a_targetContainer.AddCard(card);
        }
        
        return card;
	}
	
	/// <summary>
	/// Returns null for an id missing from the lookup.
	/// </summary>
	public Card GetCardById(string a_cardId) 
    {
		Card card = null;
		m_cardsById.TryGetValue(a_cardId, out card);
	    return card;
	}
	
	/// <summary>
	/// Tests T against EncounterCard, MonsterCard and EquipmentCard in that order, taking a uniform
	/// random prefab of the first match; any other T returns null.
	/// </summary>
	public Card GetRandomCard<T>() 
    {
		System.Type type = typeof(T);
		
		// this is pretty ugly... as more card types are added it'll get more painful
		// would be awesome if we could add types to the Dictionary at runtime
		Card c = null;
		if (typeof(EncounterCard).IsAssignableFrom(type)) 
        {
			Dictionary<string, EncounterCard> cards = EncounterCards;
			c = cards.Values.ElementAt(Random.Range(0, cards.Values.Count));
        }
		else if (typeof(MonsterCard).IsAssignableFrom(type)) 
        {
			Dictionary<string, MonsterCard> cards = MonsterCards;
			c = cards.Values.ElementAt(Random.Range(0, cards.Values.Count));
		}
		else if (typeof(EquipmentCard).IsAssignableFrom(type)) 
        {
			Dictionary<string, EquipmentCard> cards = EquipmentCards;
			c = cards.Values.ElementAt(Random.Range(0, cards.Values.Count));
		}

		return c;
	}
	
	public CardData GetRandomCardData<T>() 
    {		
		// For a T that GetRandomCard does not handle, the null it returns makes this line throw a
		// NullReferenceException.
		return new CardData(GetRandomCard<T>().CardData);
	}
	
	public void DealCard(CardContainer a_from, CardContainer a_to, Card a_card) 
    {		
		AddRemoveCard(a_from, a_to, a_card);
	}
	
	public void DealCard(CardContainer a_from, CardContainer a_to, Card a_card, int a_index) 
    {
		AddRemoveCard(a_from, a_to, a_card, a_index);
	}
	
	/// <summary>
	/// Moves the source's top card to the top of the destination and returns it.
	/// </summary>
	public Card DealCard(CardContainer a_from, CardContainer a_to) 
    {
		var card = a_from.TopCard;

		AddRemoveCard(a_from, a_to, card);	
		
		return card;
	}

	public Card DealCard<T>(CardContainer a_from, CardContainer a_to) 
    {
		// Which card is picked is left to the container's GetTopCard<T>.
		var card = a_from.GetTopCard<T>();
		
		AddRemoveCard(a_from, a_to, card);	
		
		return card;
	}

	public void AddRemoveCard(CardContainer a_from, CardContainer a_to, Card a_card, int a_index) 
    {
		// The card is removed before it is added, so it is never listed in both containers at
		// once.
		a_from.RemoveCard(a_card);
		a_to.AddCard(a_card, a_index);	
	}
	
	public void AddRemoveCard(CardContainer a_from, CardContainer a_to, Card a_card) 
    {
		a_from.RemoveCard(a_card);
		// Adding at index Count places the card at the end, the top of the destination.
		a_to.AddCard(a_card, a_to.Cards.Count);	
	}

	public delegate void OnCardDealtHandler(CardContainer a_from, CardContainer a_to, Card a_card);	

    public enum DrawMode
    {
        Zoom,
        Choice
    }
	
	/// <summary>
	/// Deals a_num top cards, yielding one frame between deals and waiting for the last card's
	/// animation to finish; when a_instant is set or DebugFastDeckBuild is on, all deals happen in
	/// a single frame.
	/// </summary>
	public System.Collections.IEnumerator DealCards(CardContainer a_from, CardContainer a_to, int a_num, bool a_instant = false) 
    {
		int i = 0;
	
		while (i < a_num) 
        {
			Card card = DealCard(a_from, a_to);
			
			if (a_instant == false && DeckManager.Instance.DebugFastDeckBuild == false)
			{
				if (i == a_num-1)
				{
					yield return StartCoroutine(card.MotionController.WaitForAnimation());
				}
				else
				{
				 	yield return null;
				}
			}
			
			i ++;
		}
	}
	
	public IEnumerator DealCards(CardContainer a_from, CardContainer a_to, bool a_instant = false) 
    {
		// The count is read once at the start, so every card present at that moment is dealt.
		yield return StartCoroutine(DealCards(a_from, a_to, a_from.Cards.Count, a_instant));
	}
	
	/// <summary>
	/// Unlike the untyped version, only a_instant skips the yields; DebugFastDeckBuild is not
	/// checked.
	/// </summary>
	public System.Collections.IEnumerator DealCards<T>(CardContainer a_from, CardContainer a_to, int a_num, bool a_instant = false) 
    {
		int i = 0;
		
		while (i < a_num) 
        {
			Card card = DealCard<T>(a_from, a_to);
			
			if (a_instant == false)
			{
				if (i == a_num-1)
				{
					yield return StartCoroutine(card.MotionController.WaitForAnimation());
				}
				else
				{
				 	yield return null;
				}
			}
			i ++;
		}
	}
	
	public IEnumerator DealCards<T>(CardContainer a_from, CardContainer a_to, bool a_instant = false) 
    {
		// Only cards whose runtime type equals T exactly are counted, so subclasses of T do not
		// add to the count.
		yield return StartCoroutine(DealCards<T>(a_from, a_to, a_from.Cards.Where(c => c.GetType() == typeof(T)).Count(), a_instant));
	}

	/// <summary>
	/// Builds a new card placed at the source's layout position without adding it to the source,
	/// then adds it to the destination; the source's card list is left unchanged.
	/// </summary>
	public Card FakeDeal(CardContainer a_from, CardContainer a_to, CardData a_cardData)
	{
		Card card = Instance.BuildCard(a_cardData, a_from, false);
		return DoFakeDeal(a_from, a_to, card);
	}

	public Card FakeDeal(CardContainer a_from, CardContainer a_to, Card a_cardPrefab)
	{
		Card card = Instance.BuildCard(a_cardPrefab, a_from, false);
		return DoFakeDeal(a_from, a_to, card);
	}

	private Card DoFakeDeal(CardContainer a_from, CardContainer a_to, Card a_card)
	{
		a_to.AddCard(a_card);
		return a_card;
	}
	
	public Material GetFrontMaterial(Card a_card)
	{
		// Only fortune cards get a front material; every fortune type other than Supply gets the
		// pain front, and all other cards return null.
		if (typeof(FortuneCard).IsAssignableFrom(a_card.GetType()))
        {
			FortuneCard fortuneCard = (a_card) as FortuneCard;
		    if (fortuneCard.Type == FortuneCard.FortuneType.Supply)
            {
				return m_supplyCardFrontMaterial;
		    }	
            else
            {
                return m_painCardFrontMaterial;
            }
		}

		return null;
	}
	
	public Material GetBackMaterial(Card a_card)
	{
		// The first type that matches wins, so the order of these checks decides the material for
		// a card class that derives from more than one listed type.
		if (typeof(EncounterCard).IsAssignableFrom(a_card.GetType()))
        {
			return m_encounterCardBackMaterial;
		}
		else if (typeof(MonsterCard).IsAssignableFrom(a_card.GetType()))
        {
			return m_monsterCardBackMaterial;
		}
		else if (typeof(EquipmentCard).IsAssignableFrom(a_card.GetType()))
        {
			return m_equipmentBackMaterial;
		}
		else if (typeof(FortuneCard).IsAssignableFrom(a_card.GetType()))
        {
			FortuneCard fortuneCard = (a_card) as FortuneCard;
			if (fortuneCard.Type == FortuneCard.FortuneType.Supply)
            {
				return m_supplyBackMaterial;
			}	
            else
            {
                return m_painBackMaterial;
            }
		}
        else if (typeof(ModifierCard).IsAssignableFrom(a_card.GetType()))
        {
            return m_modifierCardBackMaterial;
        }
        else if (typeof (ChanceCard).IsAssignableFrom(a_card.GetType()))
        {
            return m_chanceCardBackMaterial;
        }
        else if (typeof (ShopCard).IsAssignableFrom(a_card.GetType()))
        {
            return m_shopCardBackMaterial;
        }
        else if (typeof (UpgradeCard).IsAssignableFrom(a_card.GetType()))
        {
            return m_upgradeCardBackMaterial;
        }
        else if (typeof (StatCard).IsAssignableFrom(a_card.GetType()))
        {
            return m_upgradeCardBackMaterial;
        }

		return null;
	}
	
	/// <summary>
	/// Coroutine that flips a card face-down, destroys it, and puts a new card built from
	/// a_toPrefab at the same index and pose, then flips that card face-up after two seconds.
	/// </summary>
	public IEnumerator UpgradeCard(Card a_from, Card a_toPrefab, int a_difficulty, CardSet a_addToCardSet = null)
	{
    
		CardContainer container = a_from.Container;

		// The old card's local pose is saved here and applied to the new card at the end.
		Vector3 position = a_from.transform.localPosition;
		Quaternion rotation = a_from.transform.localRotation;
		Vector3 scale = a_from.transform.localScale;
		
		// The index is taken before removal so the new card can be inserted at the same slot.
		int fromIndex = container.Cards.IndexOf(a_from);
		
		//flip it (we cant destroy it yet because we need to know the target positions
		a_from.Flipped = true;
		container.RepositionCards();
		yield return StartCoroutine(container.WaitForCardTransitions());

		//remove it from the container and destroy the old card
		container.RemoveCard(a_from);

        // The upgrade effect is triggered on the old card's template after it leaves the container
        // and before it is destroyed.
        a_from.CardTemplate.EffectSet.Trigger("upgrade", a_from.CardTemplate);

        if (a_addToCardSet)
        {
            a_addToCardSet.RemoveCard(a_from);
        }
			
		Destroy(a_from.gameObject);
		
		//build the new card
		Card to = BuildCard(a_toPrefab, null, false, a_toPrefab.CardData);
		to.Difficulty = a_difficulty;
		to.Flipped = true;

		float addDuration = container.AddCardDuration;
		// The card is parented before AddCard so that the layout values set below are in container
		// space.
		to.transform.parent = container.transform;
		
		container.AddCardDuration = 0f;
		container.AddCard(to, fromIndex);
		container.AddCardDuration = addDuration;
		
		// Motion is cancelled so the card snaps to the layout target set next instead of moving
		// there.
		to.MotionController.Cancel();
		
		to.transform.localPosition = container.Layout.GetCardTargetPosition(to, container.Cards);
		to.transform.localRotation = container.Layout.GetCardTargetRotation(to, container.Cards);
		to.transform.localScale = container.Layout.GetCardTargetScale(to, container.Cards);
		
		yield return new WaitForSeconds(2f);
		
		to.Flipped = false;
		container.RepositionCards();

		// The new card is then placed at the old card's saved local pose.
		to.transform.localPosition = position;
		to.transform.localRotation = rotation;
		to.transform.localScale = scale;

		if (a_addToCardSet)
		{
			a_addToCardSet.AddCard(to, false);
		}
	}


    /// <summary>
    /// Maps each entry's id to its prefab and keeps those assignable to T that pass the predicate,
    /// in data order; repeated ids give repeated entries.
    /// </summary>
    public List<T> GetCardsFromCardSetData<T>(CardSetData a_data, System.Func<Card, bool> a_predicate = null) where T : Card
    {
        if (a_predicate == null)
        {
            a_predicate = delegate(Card c) { return true; };
        }

        List<T> cards = new List<T>();

        foreach (var entry in a_data.CardData)
        {
            Card card = GetCardById(entry.Id);
            if (typeof(T).IsAssignableFrom(card.GetType()) && a_predicate(card))
            {
                cards.Add(card as T);
            }
        }

        return cards;
    }

	/// <summary>
	/// Logs per-category counts for a card list. Fortune cards are split by Supply and Pain type
	/// only, equipment by exact EquipmentType class, and modifiers by Blessing and Curse.
	/// </summary>
	public static void PrintCardListBreakdown(List<Card> a_cards, string a_listName) 
    {
        int totalEncounterCards = a_cards.Where(c => typeof(EncounterCard).IsAssignableFrom(c.GetType())).Count();
        int totalMonsterCards = a_cards.Where(c => typeof(MonsterCard).IsAssignableFrom(c.GetType())).Count();
        IEnumerable<FortuneCard> fortuneCards = a_cards.Where(c => typeof(FortuneCard).IsAssignableFrom(c.GetType())).Cast<FortuneCard>();
        int totalSupplyCards = fortuneCards.Where(c => c.Type == FortuneCard.FortuneType.Supply).Count();
        int totalPainCards = fortuneCards.Where(c => c.Type == FortuneCard.FortuneType.Pain).Count();

        IEnumerable<EquipmentCard> equipmentCards = a_cards.Where(c => typeof(EquipmentCard).IsAssignableFrom(c.GetType())).Cast<EquipmentCard>();
        int totalWeaponCards = equipmentCards.Where(c => c.EquipmentType == typeof(Weapon)).Count();
        int totalShieldCards = equipmentCards.Where(c => c.EquipmentType == typeof(Shield)).Count();
        int totalArmourCards = equipmentCards.Where(c => c.EquipmentType == typeof(Armour)).Count();
        int totalHelmCards = equipmentCards.Where(c => c.EquipmentType == typeof(Helm)).Count();
        int totalGlovesCards = equipmentCards.Where(c => c.EquipmentType == typeof(Gloves)).Count();
        int totalRingCards = equipmentCards.Where(c => c.EquipmentType == typeof(Ring)).Count();
        int totalAmuletCards = equipmentCards.Where(c => c.EquipmentType == typeof(Amulet)).Count();
        int totalArtifactCards = equipmentCards.Where(c => c.EquipmentType == typeof(Artifact)).Count();
        int totalTrinketCards = equipmentCards.Where(c => c.EquipmentType == typeof(Trinket)).Count();

        IEnumerable<ModifierCard> modifierCards = a_cards.Where(c => typeof(ModifierCard).IsAssignableFrom(c.GetType())).Cast<ModifierCard>();
        int totalBlessingCards = modifierCards.Where(c => c.Type == ModifierCard.ModifierType.Blessing).Count();
        int totalCurseCards = modifierCards.Where(c => c.Type == ModifierCard.ModifierType.Curse).Count();
       
        Debug.Log(a_listName + " contains:\n" +
                a_cards.Count + " cards total\n\n" +
                totalEncounterCards + " encounter cards\n" +
                totalMonsterCards + " monster cards\n" +
                totalSupplyCards + " supply cards\n\n" +
                totalPainCards + " pain cards\n\n" +
                totalWeaponCards + " weapon cards\n" +	
                totalShieldCards + " shield cards\n" +
                totalArmourCards + " armour cards\n" +
                totalHelmCards + " helm cards\n" +
                totalGlovesCards + " glove cards\n" +
                totalRingCards + " ring cards\n" +
                totalAmuletCards + " amulet cards\n" +
                totalArtifactCards + " artifact cards\n" +
                totalTrinketCards + " trinket cards\n\n" +
                totalBlessingCards + " blessing cards\n" +
                totalCurseCards + " curse cards\n"
        );
	}
}
