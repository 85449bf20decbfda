using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Domain.Model.Data;
using System.Linq;
using Domain.Model;

public class DrawCardInfo {
    private Card m_card = null;
    /// <summary>
    /// Container this card was drawn from
    /// </summary>
    private CardContainer m_sourceContainer = null;
    /// <summary>
    /// Container to use when this card is done, instead of returning it to the source container
    /// </summary>
    private CardContainer m_usedContainer = null;

    public DrawCardInfo( Card a_card, CardContainer a_sourceContainer, CardContainer a_usedContainer ) {
        m_card = a_card;
        m_sourceContainer = a_sourceContainer;
        m_usedContainer = a_usedContainer;
    }

    public Card Card {
        get { return m_card; }
    }

    public CardContainer SourceContainer {
        get { return m_sourceContainer; }
    }

    public CardContainer UsedContainer {
        get { return m_usedContainer; }
    }
}

public class DeckManager : MonoBehaviour {
    private static DeckManager m_instance = null;

	[SerializeField]
	private CardContainer m_startingDeck = null;
	[SerializeField]
	private CardContainer m_encounterSpread = null;
    [SerializeField]
    private CardContainer m_monsterSpread = null;
    [SerializeField]
    private CardContainer m_equipmentSpread = null;
	[SerializeField]
	private CardContainer m_encounterDeck = null;
    [SerializeField]
    private CardContainer m_monsterDeck = null;
    [SerializeField]
    private CardContainer m_equipmentDeck = null;
    [SerializeField]
    private CardContainer m_blessingDeck = null;
    [SerializeField]
    private CardContainer m_curseDeck = null;
	[SerializeField]
	private CardContainer m_offscreenContainer = null;
	[SerializeField]
	private EncounterContainer m_encounterContainer = null;
	[SerializeField]
	private StatHand m_playerStatHand = null;
	[SerializeField]
	private EquipmentHand m_playerEquipmentHand = null;
	[SerializeField]
	private ModifierHand m_playerModifierHand = null;
	[SerializeField]
	private ZoomContainer m_zoomContainer = null;
	[SerializeField]
	private ExistingCardContainer m_existingCardContainer = null;
	[SerializeField]
	private CardContainer m_chanceContainer = null;
	[SerializeField]
	private CardChoiceContainer m_cardChoiceContainer = null;
	[SerializeField]
	private CardCompareContainer m_cardCompareContainer = null;
	[SerializeField]
	private CardContainer m_mapShuffleContainer = null;
    [SerializeField]
    private CardContainer m_offscreenHandContainer = null;
    [SerializeField]
    private CardContainer m_supplyDeck = null;
    [SerializeField]
    private CardContainer m_painDeck = null;
    [SerializeField]
    private CardContainer m_cardSetModifierContainer = null;
    [SerializeField]
    private CardContainer m_courtContainer = null;
    [SerializeField]
    private AttractContainer m_attractContainer = null;
    [SerializeField]
    private CardContainer m_dealerDeck = null;
    [SerializeField]
    private CardContainer m_tokenContainer = null;
    [SerializeField]
    private CardContainer m_handDeck = null;
    [SerializeField]
    private CardContainer m_reserveDeck = null;
	[SerializeField]
	private Transform m_tableCentre = null;
    [SerializeField]
    private CardContainer.DifficultyFuzziness m_encounterFuzziness = CardContainer.DifficultyFuzziness.None;
    [SerializeField]
    private CardContainer.DifficultyFuzziness m_equipmentFuzziness = CardContainer.DifficultyFuzziness.None;
    [SerializeField]
    private CardContainer.DifficultyFuzziness m_monsterFuzziness = CardContainer.DifficultyFuzziness.None;
    [SerializeField]
    private CardContainer.DifficultyFuzziness m_painFuzziness = CardContainer.DifficultyFuzziness.None;
    [SerializeField]
    private CardContainer.DifficultyFuzziness m_gainFuzziness = CardContainer.DifficultyFuzziness.None;
    [SerializeField]
    private CardContainer.DifficultyFuzziness m_blessingFuzziness = CardContainer.DifficultyFuzziness.None;
    [SerializeField]
    private CardContainer.DifficultyFuzziness m_cursesFuzziness = CardContainer.DifficultyFuzziness.None;
    [SerializeField]
    private CardContainer m_encounterDiscardDeck = null;
    [SerializeField]
    private CardContainer m_monsterDiscardDeck = null;
    [SerializeField]
    private CardContainer m_equipmentDiscardDeck = null;
    [SerializeField]
    private CardContainer m_blessingDiscardDeck = null;
    [SerializeField]
    private CardContainer m_curseDiscardDeck = null;
    [SerializeField]
    private CardContainer m_supplyDiscardDeck = null;
    [SerializeField]
    private CardContainer m_painDiscardDeck = null;
    [SerializeField]
    private CardContainer m_genericDiscardDeck = null;
    [SerializeField]
    private CardContainer m_playerDrawContainer = null;
    [SerializeField]
    private CardContainer m_dealerDrawContainer = null;
    [SerializeField]
    private CardContainer m_deckChangesDeck = null;
    [SerializeField]
    private CardContainer m_deckChangesContainer = null;

	public static DeckManager Instance {
		get { return m_instance; }
	}

	public CardContainer OffscreenContainer {
		get{ return m_offscreenContainer; }
	}

	public EncounterContainer EncounterContainer {
		get{ return m_encounterContainer; }
	}

	public CardContainer StartingDeck {
		get{ return m_startingDeck; }
	}

	public CardContainer EquipmentDeck {
		get{ return m_equipmentDeck; }
	}

	public CardContainer EncounterDeck {
		get{ return m_encounterDeck; }
	}

    public CardContainer MonsterDeck {
        get { return m_monsterDeck; }
    }

    public CardContainer BlessingDeck {
        get { return m_blessingDeck; }
    }

    public CardContainer CurseDeck {
        get { return m_curseDeck; }
    }

	public StatHand PlayerStatHand {
		get{ return m_playerStatHand; }
	}

	public EquipmentHand PlayerEquipmentHand {
		get{ return m_playerEquipmentHand; }
	}

	public ModifierHand PlayerModifierHand {
		get { return m_playerModifierHand; }
	}

	public ZoomContainer ZoomContainer {
		get { return m_zoomContainer; }
	}

	public ExistingCardContainer ExistingCardContainer {
		get { return m_existingCardContainer; }
	}

	public CardContainer ChanceContainer {
		get { return m_chanceContainer; }
	}

	public CardChoiceContainer CardChoiceContainer {
		get { return m_cardChoiceContainer; }
	}

	public CardCompareContainer CardCompareContainer {
		get { return m_cardCompareContainer; }
	}

	public CardContainer MapShuffleContainer {
		get { return m_mapShuffleContainer; }
	}

    public CardContainer OffscreenHandContainer {
        get { return m_offscreenHandContainer; }
    }

    public CardContainer SupplyDeck {
        get { return m_supplyDeck; }
    }

    public CardContainer PainDeck {
        get { return m_painDeck; }
    }

    public CardContainer CardSetModifierContainer {
        get { return m_cardSetModifierContainer; }
    }

    public CardSet DeckCardSet {
        get { return Player.Instance.CardSet; }
    }

    public void AddToDeck(Card a_cardPrefab, int a_difficulty) {
        CardData cardData = new CardData(a_cardPrefab.CardData);
        cardData.InstanceId = System.Guid.NewGuid().ToString();
        cardData.Difficulty = a_difficulty;
        DeckCardSet.AddCardFromPrefab(a_cardPrefab, cardData);
    }

    public void RemoveFromDeck(Card a_cardPrefab) {
        Card card = DeckCardSet.Cards.FirstOrDefault(c => c.CardData.Id == a_cardPrefab.CardData.Id);
        if (card != null) {
            DeckCardSet.RemoveCard(card);
        }
    }

    public void UnpinInDeck(Card a_cardPrefab) {
        Card card = DeckCardSet.Cards.FirstOrDefault(c => c.CardData.Id == a_cardPrefab.CardData.Id && c.CardData.Pinned);
        if (card != null) {
            card.CardData.Pinned = false;
            DeckCardSet.UpdateCardData(card.CardData);
        }
    }

    public CardContainer CourtContainer {
        get { return m_courtContainer; }
    }
    
    public AttractContainer AttractContainer {
        get { return m_attractContainer; }
    }

    public CardContainer DealerDeck {
        get { return m_dealerDeck; }
    }

    public CardContainer TokenContainer {
        get { return m_tokenContainer; }
    }

    public CardContainer HandDeck {
        get { return m_handDeck; }
    }

    public CardContainer ReserveDeck {
        get { return m_reserveDeck; }
    }

    public CardContainer EncounterDiscardDeck {
        get { return m_encounterDiscardDeck; }
    }

    public CardContainer MonsterDiscardDeck {
        get { return m_monsterDiscardDeck; }
    }

    public CardContainer EquipmentDiscardDeck {
        get { return m_equipmentDiscardDeck; }
    }

    public CardContainer BlessingDiscardDeck {
        get { return m_blessingDiscardDeck; }
    }

    public CardContainer CurseDiscardDeck {
        get { return m_curseDiscardDeck; }
    }

    public CardContainer SupplyDiscardDeck {
        get { return m_supplyDiscardDeck; }
    }

    public CardContainer PainDiscardDeck {
        get { return m_painDiscardDeck; }
    }

    public CardContainer GenericDiscardDeck {
        get { return m_genericDiscardDeck; }
    }

    public CardContainer PlayerDrawContainer {
        get { return m_playerDrawContainer; }
    }

    public CardContainer DealerDrawContainer {
        get { return m_dealerDrawContainer; }
    }

    public CardContainer DeckChangesDeck {
        get { return m_deckChangesDeck; }
    }

    public CardContainer DeckChangesContainer {
        get { return m_deckChangesContainer; }
    }

    [SerializeField]
    private float m_dealToSpreadInterval = 0.05f;

#if UNITY_EDITOR
    public bool DebugFastDeckBuild {
        get {
            const bool DEBUG_FAST_DECK_BUILD = false;
            return DEBUG_FAST_DECK_BUILD;
        }
    }
#else
    public bool DebugFastDeckBuild {
        get { return false; }
    }
#endif

	void Awake () {
		m_instance = this;
        m_encounterSpread.SortFuzziness = m_encounterFuzziness;
        m_encounterContainer.SortFuzziness = m_encounterFuzziness;
        m_monsterSpread.SortFuzziness = m_monsterFuzziness;
        m_monsterDeck.SortFuzziness = m_monsterFuzziness;
        m_equipmentSpread.SortFuzziness = m_equipmentFuzziness;
        m_equipmentDeck.SortFuzziness = m_equipmentFuzziness;
        m_supplyDeck.SortFuzziness = m_gainFuzziness;
        m_painDeck.SortFuzziness = m_painFuzziness;
        m_blessingDeck.SortFuzziness = m_blessingFuzziness;
        m_curseDeck.SortFuzziness = m_cursesFuzziness;
    }
	
    public List<CardData> CreateStartingDeckData( CardSet a_cardSet ) {      
		List<CardData> playerCardDatas = new List<CardData>();

		//Monsters
        var monsterList = from c in a_cardSet.Cards
                            where typeof( MonsterCard ).IsAssignableFrom( c.GetType() )
                            select new CardData( c.CardData );
		playerCardDatas.AddRange( monsterList );

		//Encounters
		foreach( CardData encounter in Player.Instance.PlayerDeckData.EncounterDeckData ) {
            playerCardDatas.Add( encounter );
        }

		//Equipment
		foreach( CardData equipment in Player.Instance.PlayerDeckData.EquipmentDeckData ) {
            playerCardDatas.Add( equipment );
        }

        //supply
        var gainList = from c in a_cardSet.Cards
                            where typeof( FortuneCard ).IsAssignableFrom( c.GetType() ) &&
            ( c as FortuneCard ).Type == FortuneCard.FortuneType.Supply
            select new CardData( c.CardData );
        playerCardDatas.AddRange( gainList );

        //pain
        var dealList = from c in a_cardSet.Cards
                       where typeof( FortuneCard ).IsAssignableFrom( c.GetType() ) &&
       ( c as FortuneCard ).Type == FortuneCard.FortuneType.Pain
                       select new CardData( c.CardData );
        playerCardDatas.AddRange( dealList );

        //blessings
        var blessingList = from c in a_cardSet.Cards
                       where typeof( ModifierCard ).IsAssignableFrom( c.GetType() ) &&
       ( c as ModifierCard ).Type == ModifierCard.ModifierType.Blessing
                       select new CardData( c.CardData );
       playerCardDatas.AddRange( blessingList );

        //curses
        var curseList = from c in a_cardSet.Cards
                           where typeof( ModifierCard ).IsAssignableFrom( c.GetType() ) &&
           ( c as ModifierCard ).Type == ModifierCard.ModifierType.Curse
                           select new CardData( c.CardData );
        playerCardDatas.AddRange( curseList );


        //court deck changes
        CardSet courtDeckChanges = CourtCardManager.Instance.CurrentCourtCard.DeckChanges;
        if ( courtDeckChanges != null ) {
            foreach ( Card card in courtDeckChanges.Cards ) {
                if ( typeof( ModifierCard ).IsAssignableFrom( card.GetType() ) == false ) {
                    CardData data = new CardData( card.CardData );
                    data.DealersMark = true;
                    playerCardDatas.Add( data );
                }
            }
        }

        return playerCardDatas;
	}

    public List<Card> GetRandomCards( IEnumerable<Card> a_list, int a_count ) {
        if( a_count > a_list.Count() ) {
            Debug.LogWarning( "Attempting to retrieve " + a_count + " random cards but list has insufficient elements. Returning as many as possible" );
        }
        List<Card> availableCards = new List<Card>( a_list );
        List<Card> retCards = new List<Card>();
        int drawCount = Mathf.Clamp( a_count, 0, availableCards.Count );
        for ( int i = 0; i < drawCount; i++ ) {
            int index = UnityEngine.Random.Range( 0, availableCards.Count );
            retCards.Add( availableCards[index] );
            availableCards.RemoveAt( index );
        }
        return retCards;
    }

	public void MakeDungeonDeck() {
		m_startingDeck.Clear();

		float flightTime = m_startingDeck.AddCardDuration;
		m_startingDeck.AddCardDuration = 0f;
        List<CardData> startingCards = CreateStartingDeckData( Player.Instance.CardSet );
        foreach( CardData data in startingCards ) {
			Card card = CardManager.Instance.BuildCard( data, m_startingDeck, true ); //Do build immediately
		}
		m_startingDeck.AddCardDuration = flightTime;

	}

	public IEnumerator SpreadStartingDeck( ITransition a_transition ) {
        SpreadLayout encounterLayout = m_encounterSpread.Layout as SpreadLayout;
		encounterLayout.NumberOfCards = m_startingDeck.Cards.Count( (c)=>{ return c is EncounterCard; } );
        SpreadLayout monsterLayout = m_monsterSpread.Layout as SpreadLayout;
		monsterLayout.NumberOfCards = m_startingDeck.Cards.Count( (c)=>{ return c is MonsterCard; } );
        SpreadLayout equipmentLayout = m_equipmentSpread.Layout as SpreadLayout;
		equipmentLayout.NumberOfCards = m_startingDeck.Cards.Count( (c)=>{ return c is EquipmentCard; } );

        List<Card> offscreenCards = m_startingDeck.Cards.Where( ( c ) => { return typeof( FortuneCard ).IsAssignableFrom( c.GetType() ) || typeof( ModifierCard ).IsAssignableFrom( c.GetType() ); } ).ToList();
        if ( offscreenCards.Count > 0 ) {
            yield return StartCoroutine( Dealer.Instance.PlayAnimation( Dealer.Animation.CardsDealtOffscreen ) );
            for ( int i = offscreenCards.Count - 1; i >= 0; --i ) {
                Card card = offscreenCards[i];
                CardContainer targetContainer = null;
                if ( card is FortuneCard ) {
                    FortuneCard fortuneCard = card as FortuneCard;
                    switch ( fortuneCard.Type ) {
                    case FortuneCard.FortuneType.Supply:
                        targetContainer = m_supplyDeck;
                        break;
                    case FortuneCard.FortuneType.Pain:
                        targetContainer = m_painDeck;
                        break;
                    default:
                        throw new System.NotSupportedException();
                    }
                }
                if ( card is ModifierCard ) {
                    ModifierCard modifierCard = card as ModifierCard;
                    switch ( modifierCard.Type ) {
                    case ModifierCard.ModifierType.Blessing:
                        targetContainer = m_blessingDeck;
                        break;
                    case ModifierCard.ModifierType.Curse:
                        targetContainer = m_curseDeck;
                        break;
                    default:
                        throw new System.NotSupportedException();
                    }
                }

                CardManager.Instance.DealCard( card.Container, targetContainer, card );
                if ( a_transition.Skip ) {
                    card.MotionController.Skip();
                } else if ( DebugFastDeckBuild == false ) {
                    yield return new WaitForSeconds( m_dealToSpreadInterval );
                }
            }
        }

        //equipment
        List<Card> equipmentCards = m_startingDeck.Cards.Where( ( c ) => { return c is EquipmentCard; } ).ToList();
        yield return StartCoroutine( Dealer.Instance.PlayAnimation( Dealer.Animation.CardsDealtRow1 ) );
        for( int i=equipmentCards.Count-1; i>=0; --i ) {
            Card card = equipmentCards[i];
            CardManager.Instance.DealCard( card.Container, m_equipmentSpread, card );
            if ( a_transition.Skip ) {
                card.MotionController.Skip();
            } else if ( DebugFastDeckBuild == false ) {
                yield return new WaitForSeconds( m_dealToSpreadInterval );
            }
        }

		//encounters
        List<Card> encounterCards = m_startingDeck.Cards.Where((c)=>{ return c is EncounterCard; }).ToList();
        yield return StartCoroutine( Dealer.Instance.PlayAnimation( Dealer.Animation.CardsDealtRow2 ) );
        for( int i=encounterCards.Count-1; i>=0; --i ) {
            Card card = encounterCards[i];
            CardManager.Instance.DealCard( card.Container, m_encounterSpread, card );
            if ( a_transition.Skip ) {
                card.MotionController.Skip();
            } else if ( DebugFastDeckBuild == false ) {
                yield return new WaitForSeconds( m_dealToSpreadInterval );
            }
        }

		//monsters
		List<Card> monsterCards = m_startingDeck.Cards.Where((c)=>{ return c is MonsterCard; }).ToList();
        yield return StartCoroutine( Dealer.Instance.PlayAnimation( Dealer.Animation.CardsDealtRow3 ) );
        for( int i=monsterCards.Count-1; i>=0; --i ) {
            Card card = monsterCards[i];
            CardManager.Instance.DealCard( card.Container, m_monsterSpread, card );
            if ( a_transition.Skip ) {
                card.MotionController.Skip();
            } else if ( DebugFastDeckBuild == false ) {
                yield return new WaitForSeconds( m_dealToSpreadInterval );
            }
        }

        m_encounterSpread.SortByDifficulty();
        m_monsterSpread.SortByDifficulty();
        m_equipmentSpread.SortByDifficulty();
        m_supplyDeck.SortByDifficulty();
        m_painDeck.SortByDifficulty();
        m_blessingDeck.SortByDifficulty();
        m_curseDeck.SortByDifficulty();

        if ( DebugFastDeckBuild == false && a_transition.Skip == false ) {
            yield return new WaitForSeconds( 0.5f );
        }

        float flightTime = m_equipmentDeck.AddCardDuration;
        m_equipmentDeck.AddCardDuration = a_transition.Skip ? 0 : flightTime;
        yield return StartCoroutine( Dealer.Instance.PlayAnimation( Dealer.Animation.CardsDealtDeck1 ) );
        yield return StartCoroutine( CardManager.Instance.DealCards( m_equipmentSpread, m_equipmentDeck, a_transition.Skip ) );
        m_equipmentDeck.AddCardDuration = flightTime;

        flightTime = m_encounterDeck.AddCardDuration;
        m_encounterDeck.AddCardDuration = a_transition.Skip ? 0 : flightTime;
        yield return StartCoroutine( Dealer.Instance.PlayAnimation( Dealer.Animation.CardsDealtDeck2 ) );
        yield return StartCoroutine( CardManager.Instance.DealCards( m_encounterSpread, m_encounterDeck, a_transition.Skip ) );
        m_encounterDeck.AddCardDuration = flightTime;

        flightTime = m_monsterDeck.AddCardDuration;
        m_monsterDeck.AddCardDuration = a_transition.Skip ? 0 : flightTime;
        yield return StartCoroutine( Dealer.Instance.PlayAnimation( Dealer.Animation.CardsDealtDeck3 ) );
        yield return StartCoroutine( CardManager.Instance.DealCards( m_monsterSpread, m_monsterDeck, a_transition.Skip ) );
        m_monsterDeck.AddCardDuration = flightTime;
	}

    public void HideDecksAndSpreads(bool a_hide)
    {
        if (a_hide)
        {
            m_startingDeck.Hide();
            m_encounterDeck.Hide();
            m_encounterSpread.gameObject.SetActive(false);
            m_monsterDeck.Hide();
            m_monsterSpread.gameObject.SetActive(false);
            m_equipmentDeck.Hide();
            m_equipmentSpread.gameObject.SetActive(false);
            m_dealerDeck.Hide();
            m_supplyDeck.Hide();
            m_painDeck.Hide();
            m_blessingDeck.Hide();
            m_curseDeck.Hide();
            m_offscreenContainer.Hide();
        }
        else
        {
            m_startingDeck.Show();
            m_encounterDeck.Show();
            m_encounterSpread.gameObject.SetActive(true);
            m_monsterDeck.Show();
            m_monsterSpread.gameObject.SetActive(true);
            m_equipmentDeck.Show();
            m_equipmentSpread.gameObject.SetActive(true);
            m_dealerDeck.Show();
            m_supplyDeck.Show();
            m_painDeck.Show();
            m_blessingDeck.Show();
            m_curseDeck.Show();
            m_offscreenContainer.Show();
        }
    }

	public IEnumerator RefillStartingDeck() {
		//add all of the other stuff back to the starting deck, it's easier than rebuilding it.
		while( m_supplyDeck.Cards.Count > 0 ) {
			CardManager.Instance.DealCard( m_supplyDeck, m_startingDeck );
		}
        while( m_supplyDiscardDeck.Cards.Count > 0 ) {
            CardManager.Instance.DealCard( m_supplyDiscardDeck, m_startingDeck );
        }
        while( m_painDeck.Cards.Count > 0 ) {
            CardManager.Instance.DealCard( m_painDeck, m_startingDeck );
        }
        while( m_painDiscardDeck.Cards.Count > 0 ) {
            CardManager.Instance.DealCard( m_painDiscardDeck, m_startingDeck );
        }
		while( m_equipmentDeck.Cards.Count > 0 ) {
			CardManager.Instance.DealCard( m_equipmentDeck, m_startingDeck );
		}
        while( m_equipmentDiscardDeck.Cards.Count > 0 ) {
            CardManager.Instance.DealCard( m_equipmentDiscardDeck, m_startingDeck );
        }
		while( m_monsterDeck.Cards.Count > 0 ) {
			CardManager.Instance.DealCard( m_monsterDeck, m_startingDeck );
		}
        while( m_monsterDiscardDeck.Cards.Count > 0 ) {
            CardManager.Instance.DealCard( m_monsterDiscardDeck, m_startingDeck );
        }
		while( m_encounterDeck.Cards.Count > 0 ) {
			CardManager.Instance.DealCard( m_encounterDeck, m_startingDeck );
		}
        while( m_encounterDiscardDeck.Cards.Count > 0 ) {
            CardManager.Instance.DealCard( m_encounterDiscardDeck, m_startingDeck );
        }
        while( m_blessingDeck.Cards.Count > 0 ) {
            CardManager.Instance.DealCard( m_blessingDeck, m_startingDeck );
        }
        while( m_blessingDiscardDeck.Cards.Count > 0 ) {
            CardManager.Instance.DealCard( m_blessingDiscardDeck, m_startingDeck );
        }
        while( m_curseDeck.Cards.Count > 0 ) {
            CardManager.Instance.DealCard( m_curseDeck, m_startingDeck );
        }
        while( m_curseDiscardDeck.Cards.Count > 0 ) {
            CardManager.Instance.DealCard( m_curseDiscardDeck, m_startingDeck );
        }
        while( m_handDeck.Cards.Count > 0 ) {
            CardManager.Instance.DealCard( m_handDeck, m_startingDeck );
        }

		yield return StartCoroutine( m_startingDeck.WaitForCardTransitions() );
	}
    
	/// <summary>
	/// Get the discard deck based on card type.
	/// </summary>
	/// <returns>The discard deck.</returns>
	/// <param name="a_cardType">An a_card type.</param>
	public CardContainer GetDiscardDeck( CardType a_cardType ) {
		switch( a_cardType ) {
            case CardType.Encounter:
                return m_encounterDiscardDeck;
            case CardType.Monster:
                return m_monsterDiscardDeck;
            case CardType.Equipment:
                return m_equipmentDiscardDeck;
            case CardType.Supply:
                return m_supplyDiscardDeck;
            case CardType.Blessing:
                return m_blessingDiscardDeck;
            case CardType.Curse:
                return m_curseDiscardDeck;
            case CardType.Pain:
                return m_painDiscardDeck;
		}

		return m_genericDiscardDeck;
	}

	public CardContainer GetDiscardDeck( Card a_card ) {
		return GetDiscardDeck( a_card.CardType );
	}

	/// <summary>
	/// Determines if a container is a discard deck.
	/// </summary>
	/// <returns><c>true</c> if this instance is discard deck the specified a_container; otherwise, <c>false</c>.</returns>
	/// <param name="a_container">A container.</param>
	public bool IsDiscardContainer( CardContainer a_container ) {
		return a_container == m_encounterDiscardDeck ||
            a_container == m_monsterDiscardDeck ||
            a_container == m_equipmentDiscardDeck ||
            a_container == m_supplyDiscardDeck ||
            a_container == m_blessingDiscardDeck ||
            a_container == m_curseDiscardDeck ||
            a_container == m_painDiscardDeck ||
            a_container == m_genericDiscardDeck;		
	}

    /// <summary>
    /// Get draw container using the specified a_cardType.
    /// </summary>
    /// <param name="a_cardType">A card type.</param>
    public CardContainer GetDrawContainer( CardType a_cardType ) {
        switch( a_cardType ) {
            case CardType.Encounter:
            case CardType.Equipment:
                return m_playerDrawContainer;
        }
        
        return m_dealerDrawContainer;
    }

    public IEnumerator WaitForZoomChoices() {
        //wait for any zoom, card choice or compare containers to finish having cards added
        while ( m_zoomContainer.Cards.Count > 0 || m_cardCompareContainer.Cards.Count > 0 || m_cardChoiceContainer.Cards.Count > 0 ) {
            yield return null;
        }
    }
}
