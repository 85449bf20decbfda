using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Contains a group of cards inside a UI container
/// </summary>
public class CardContainer : MonoBehaviour
{
	#region Serialized Fields
	[SerializeField]
	private bool m_cardsSelectable = false;

	[SerializeField]
	private UISelectableGroup m_selectableGroup = null;

	[SerializeField]
	protected CardContainerLayout m_layoutPrefab = null;

	[SerializeField]
	protected float m_addCardDuration = 0.25f;

	[SerializeField]
	private MotionControllerToggle m_showHideToggle = null;
		
	[SerializeField]
	protected string m_selectableContextText = "MENU_NAV_SELECT";
	
	[SerializeField]
	protected string m_cancelContextText;

	[SerializeField]
	private string m_cardPositionFlightPath = "move_card_card_container";

	[SerializeField]
	private string m_cardAddedEffect = "cardto_cc_start";

	[SerializeField]
	private string m_cardRemovedEffect = "cardto_cc_stop";

	[SerializeField]
	private bool m_repositionTopCardOnAdd = false;

	[SerializeField]
	private bool m_repositionCardsOnAdd = false;

	[SerializeField]
	private bool m_repositionCardsOnRemove = true;

	[SerializeField]
	private bool m_repositionOnSelection = false;

	[SerializeField]
	protected bool m_cardsSelectableInMotion = false;

	[SerializeField]
	private bool m_cardsClickableInMotion = true;

	[SerializeField]
	private bool m_proxySelectable = false;

	[SerializeField]
	private bool m_hideSelection = false;

	[SerializeField]
	private bool m_hideCards = false;

	[SerializeField]
	private bool m_notifyPanelParentChange = false;

	[SerializeField]
	private CardContainer m_refillContainer = null;

	[SerializeField]
	private bool m_debug = false;

	[SerializeField]
	private string m_effectPrefix = null;

	[SerializeField]
	private bool m_sendShowCardToBack;
	#endregion

	#region Private Variables
	protected UISelectable m_selectable;
	private MotionController m_motionController;
	private Vector3 m_uiPosition;
	private Quaternion m_uiRotation;
	protected System.Action< Card > m_cardClickAction;
	protected System.Action< Card > m_cardCancelAction;
	protected System.Action< UISelectable > m_selectableClickAction;
	protected System.Action< UISelectable > m_selectableCancelAction;
	private Vector3 m_cachedLocalPosition;
	private Quaternion m_cachedLocalRotation;
	private Vector3 m_cachedLocalScale;
	private bool m_cardsDisabled;
	private Transform m_gameCameraTransform;
	private Transform m_uiCameraTransform;
	private Transform m_paperdollCameraTransform;
	#endregion

	#region properties
	// The cards in this container
	protected List<Card> m_cards = new List<Card>();
	public List<Card> Cards { get { return m_cards; } }

	/// <summary>
	/// The last list element is the top card. This is null when the container is empty.
	/// </summary>
	public Card TopCard { get { return (m_cards.Count > 0)? m_cards[ m_cards.Count - 1 ] : null; } }

	public virtual UISelectable Selectable { get { return m_selectable; } }
	public UISelectableGroup SelectableGroup { get { return m_selectableGroup; } }
	public MotionController MotionController { get { return m_motionController; } }

	// Duration for a card to go to this container
	public float AddCardDuration { get { return (DeckManager.Instance.DebugFastDeckBuild) ? 0.0f : m_addCardDuration; } set { m_addCardDuration = value; } }

	public string CardPositionFlightPath { get { return m_cardPositionFlightPath; } set { m_cardPositionFlightPath = value; } }

	public string CardAddedEffect { get { return m_cardAddedEffect; } }

	public string CardRemovedEffect { get { return m_cardRemovedEffect; } }

	public CardContainerLayout LayoutPrefab { get { return m_layoutPrefab; } }
	// The layout controller for this card container
	private CardContainerLayout m_layout;
	public CardContainerLayout Layout { get { return m_layout; } }

	public int LastRemovedIndex { get { return m_lastRemovedIndex; } }
	protected int m_lastRemovedIndex = -1;

	public virtual bool HideSelection { get { return m_hideSelection; } }

	public CardContainer RefillContainer { get { return m_refillContainer; } }

	public bool HideCards { get { return m_hideCards; } }

	[SerializeField]
	private string m_cardType = null;
	public Type CardType { get { return string.IsNullOrEmpty(m_cardType) ? null : Type.GetType(m_cardType); } }

	[Serializable]
	public class DifficultyFuzziness
	{
		public AnimationCurve Min;
		public AnimationCurve Max;

		public static readonly DifficultyFuzziness None = null;
	}
	public DifficultyFuzziness SortFuzziness { set { m_sortFuzziness = value; } }
	DifficultyFuzziness m_sortFuzziness;

	public bool AutoRefill { get { return m_autoRefill; } set { m_autoRefill = value; } }
	bool m_autoRefill = false;

	public Transform UICameraTransform { get { return m_uiCameraTransform; } }

	public delegate void OnCardAddRemoveHandler(Card a_card);
	public OnCardAddRemoveHandler OnCardAddedEvent;
	public OnCardAddRemoveHandler OnCardAddedStart;
	public OnCardAddRemoveHandler OnCardRemovedEvent;

	public bool CardsSelectable 
	{ 
		set 
		{
			m_cardsSelectable = value;
			foreach( Card card in m_cards )
			{
				card.Selectable.IsSelectable = m_cardsSelectable;
			}
		} 
	}

	public System.Action< UISelectable > SelectableClickAction 
	{ 
		get 
		{
			return m_selectableClickAction;
		}
		set 
		{
			m_selectableClickAction = value;
			if( m_selectable != null )
			{
				m_selectable.ClickAction = m_selectableClickAction;
			}
		}
	}

	public System.Action< UISelectable > SelectableCancelAction 
	{ 
		get 
		{
			return m_selectableCancelAction;
		}
		set 
		{
			m_selectableCancelAction = value;
			if( m_selectable != null )
			{
				m_selectable.CancelAction = m_selectableCancelAction;
			}
		}
	}

	public delegate void OnCardClickedHandler( Card a_card );
	public System.Action< Card > CardClickAction 
	{ 
		set 
		{
			m_cardClickAction = value;
			foreach( Card card in m_cards )
			{
				card.ClickAction = m_cardClickAction;
			}
		}
	}

	public System.Action< Card > CardCancelAction 
	{ 
		set 
		{
			m_cardCancelAction = value;
			foreach( Card card in m_cards )
			{
				card.CancelAction = m_cardCancelAction;
			}
		}
	}

	public string SelectContextText
	{
		set 
		{
			m_selectableContextText = value;
			foreach( Card card in m_cards )
			{
				card.Selectable.SelectContextText = m_selectableContextText;
			}
		}
	}
	
	public string CancelContextText
	{
		set 
		{
			m_cancelContextText = value;
			foreach( Card card in m_cards )
			{
				card.Selectable.CancelContextText = m_cancelContextText;
			}
		}
	}

	public delegate void OnCardSelectedHandler( Card a_card, bool a_selected );
	public OnCardSelectedHandler OnCardSelectedEvent;

	public Card.OnCardShownHandler OnCardShownEvent;
	#endregion

	protected virtual void Awake()
	{
		m_selectable = GetComponent<UISelectable>();
		m_motionController = GetComponent<MotionController>();
		if( m_selectable != null )
		{
			m_selectable.OnSelectEvent += OnSelected;
		}
		if( m_selectableGroup != null )
		{
			m_selectableGroup.OnFocusEvent += OnSelectableGroupFocus;
		}
		
		SetLayout( m_layoutPrefab, true );
	}

	protected virtual void Start()
	{
		if( m_selectable != null )
		{
			m_selectable.ClickAction = m_selectableClickAction;
			m_selectable.CancelAction = m_selectableCancelAction;
		}
	}
	
	protected virtual void Update()
	{
	}

	protected virtual void OnDestroy() 
	{
		if( m_selectable != null )
		{
			m_selectable.OnSelectEvent -= OnSelected;
		}
		if( m_selectableGroup != null )
		{
			m_selectableGroup.OnFocusEvent -= OnSelectableGroupFocus;
		}
	}
	
	public virtual void SetLayout( CardContainerLayout a_layoutPrefab, bool a_repositionCards )
	{
		// Clean up the old layout
		if( m_layout != null )
		{
			Destroy( m_layout.gameObject );
		}
		
		// Create a new layout
		if( a_layoutPrefab != null )
		{
			CardContainerLayout layout = Instantiate( a_layoutPrefab ) as CardContainerLayout;
			layout.transform.parent = this.transform;
			layout.transform.localPosition = Vector3.zero;
			layout.transform.localRotation = Quaternion.identity;
			layout.transform.localScale = Vector3.one;
			m_layout = layout;
			if( a_repositionCards )
			{
				RepositionCards();
			}
		}
	}

	protected virtual void OnSelected( UISelectable a_selectable, bool a_selected )
	{
	}

	protected virtual void OnSelectableGroupFocus( UISelectableGroup a_selectable, UISelectableGroup a_previous, bool a_focus )
	{
	}

	// Populate a card container for initial display
	public IEnumerator Build( List< Domain.Model.Data.CardData > a_cardDataList, CardContainer a_sourceContainer, bool a_yield = true )
	{
		Clear();

		foreach( Domain.Model.Data.CardData cardData in a_cardDataList )
		{
			Card newCard = CardManager.Instance.BuildCard( cardData, ( a_sourceContainer != null ) ? a_sourceContainer : DeckManager.Instance.OffscreenContainer, false );
			AddCard( newCard );
			if( a_yield && !DeckManager.Instance.DebugFastDeckBuild )
			{
				// Yields a frame per card so building spreads over frames, unless the caller
				// passes false or the fast debug build is on.
				yield return null;
			}
		}

		if( m_debug )
		{
			CardManager.PrintCardListBreakdown( m_cards, gameObject.name );
		}
	}

	public void AddCard( Card a_card )
	{
		AddCard( a_card, m_cards.Count, m_cardPositionFlightPath );
	}

	/// <summary>
	/// A card that joins the player's collection, as a token's card does: this container takes it
	/// and the player's card set keeps it, which the profile saves.
	/// </summary>
	public void Add( Card a_card )
	{
		AddCard( a_card );
		DeckManager.Instance.DeckCardSet.AddCard( a_card, true );
	}

	public void AddCard( Card a_card, int a_index )
	{
		AddCard( a_card, a_index, m_cardPositionFlightPath );
	}

	public void AddCard( Card a_card, string a_flightPath )
	{
		AddCard( a_card, m_cards.Count, a_flightPath );
	}

	// Add a card to the container at a provided card index
	public virtual void AddCard( Card a_card, int a_index, string a_flightPath )
	{
		// Make sure the card isn't disabled
		a_card.gameObject.SetActive( !m_cardsDisabled );

		// Store a reference to the card
		a_index = Mathf.Min( a_index, m_cards.Count );
		m_cards.Insert( a_index, a_card );

		// Configure the card's selectable
		a_card.Selectable.IsSelectable = m_cardsSelectable;
		a_card.Selectable.SelectContextText = m_selectableContextText;
		a_card.Selectable.CancelContextText = m_cancelContextText;
		a_card.Selectable.SelectableInMotion = m_cardsSelectableInMotion;
		a_card.Selectable.ClickableInMotion = m_cardsClickableInMotion;

		// Allow any custom layouts to do something with the card
		m_layout.OnCardAdded( a_card, a_index, m_cards );

		// Trigger card to visuals
		if( !string.IsNullOrEmpty(m_effectPrefix) )
		{
			a_card.EffectTrigger( "cardto_" + m_effectPrefix + "_start" );
		}

		// Position the cards
		for( int i = a_index; i < m_cards.Count; i++ )
		{
			Card currentCard = m_cards[ i ];
			if( i == a_index )
			{
				PositionCard( currentCard, a_flightPath );
			}
			else
			{
				RepositionCard( currentCard );
			}
		}
		
		// Reposition the previous top card (if applicable)
		if( m_repositionTopCardOnAdd && a_index == m_cards.Count - 1 && m_cards.Count > 1 )
		{
			Card topCard = m_cards[ m_cards.Count - 2 ];
			RepositionCard( topCard );
		}

		// Make sure the selectable reference is correct
		if( m_selectable && m_cardsSelectable )
		{
			// Container selection forwards to the top card, the last one in the list.
			m_selectable.sendToSelectable = TopCard.Selectable;
			a_card.Selectable.selectableProxy = ( m_proxySelectable ) ? Selectable : null;
		}

		// Put the card in the parent container's focus group
		if( SelectableGroup != null )
		{
			SelectableGroup.Add( a_card.Selectable, a_index );
		}

		a_card.ClickAction += m_cardClickAction;
		a_card.CancelAction += m_cardCancelAction;
		a_card.OnCardSelected += OnCardSelected;
		a_card.AddedToContainer( this );
		a_card.HideSelection = HideSelection;
		a_card.OnCardShown += OnCardShown;

		// Notify the parent panel of the new parent change
		if( m_notifyPanelParentChange )
		{
			UIPanel cardPanel = a_card.CardTemplate.Panel;
			if( cardPanel != null )
			{
				cardPanel.ParentHasChanged();
			}
		}
		
		// Reposition cards in the container
		if( m_repositionCardsOnAdd )
		{
			RepositionCards();
		}

		// Send the start event
		if( OnCardAddedStart != null )
		{
			OnCardAddedStart( a_card );
		}

		// Start a coroutine to notify when the card is added
		StartCoroutine( WaitForCardAdd( a_card ) );

		// Trigger card to visuals
		if( !string.IsNullOrEmpty(m_effectPrefix) )
		{
			a_card.EffectTrigger( "cardto_" + m_effectPrefix + "_stop" );
		}
	}
	
	public virtual void RemoveCard( Card a_card )
	{
		// Make sure the card state is appropriate when it gets removed, 
		// and not stuck in a callback state
		if( m_hideCards )
		{
			a_card.Show();
		}

		// Remove the reference for the list
		int index = m_cards.IndexOf( a_card );
 		// The card must be in this container. IndexOf returns -1 otherwise, and RemoveAt throws.
 		m_cards.RemoveAt( index );
		m_lastRemovedIndex = index;

		// Allow any custom layouts to do something with the card
		m_layout.OnCardRemoved( a_card, index, m_cards );

		a_card.OnCardShown -= OnCardShown;

		// Reposition the cards in this card container before removing the current parent
		// Otherwise, it will assume the cards use the old parent as a reference
		if( m_repositionCardsOnRemove )
		{
			// Only cards at and after the removed slot moved down, so only they are retargeted.
			for( int i = index; i < m_cards.Count; ++i )
			{
				Card currentCard = m_cards[ i ];
				RepositionCard( currentCard );
			}
		}
		
		// Reposition the previous top card (if applicable)
		if( m_repositionTopCardOnAdd && index == m_cards.Count && m_cards.Count > 0 )
		{
			Card newTopCard = m_cards[ m_cards.Count - 1 ];
			RepositionCard( newTopCard );
		}

		// Update the card container selectable
		if( m_selectable )
		{
			m_selectable.sendToSelectable = ( TopCard != null ) ? TopCard.Selectable : null;
			if( a_card.Selectable.selectableProxy == Selectable )
			{
				a_card.Selectable.selectableProxy = null;
			}
		}
		
		// Remove the card from the container's focus group
		if( SelectableGroup != null )
		{
			SelectableGroup.Remove( a_card.Selectable );
		}
		
		// Notify the parent panel of the new parent change
		if( m_notifyPanelParentChange )
		{
			UIPanel cardPanel = a_card.CardTemplate.Panel;
			if( cardPanel != null )
			{
				cardPanel.ParentHasChanged();
			}
		}

		// Refill
		if( AutoRefill && m_cards.Count == 0 )
		{
			Refill();
		}

		// Notify the card
		a_card.RemovedFromContainer( this, index );

		OnCardRemoved( a_card );
	}

	public void PositionCard( Card a_card, string a_flightPath )
	{
		// Change the parent to this card container and update the target position and rotation
		Vector3 lossyScale = a_card.transform.lossyScale;
		// Captured before reparenting. If the card came from outside any container, its lossy
		// scale is re-read after it is placed under this container at unit local scale, so motion
		// starts from the scale it now has here. If it came from another container, its old world
		// scale is kept as the start scale.
		CardContainer oldContainer = ( a_card.transform.parent != null ) ? a_card.transform.parent.GetComponent< CardContainer >() : null;
		a_card.transform.parent = this.transform;
		a_card.transform.localScale = Vector3.one;
		if( oldContainer == null )
		{
			lossyScale = a_card.transform.lossyScale;
		}
		Vector3 targetPosition = m_layout.GetCardTargetPosition( a_card, m_cards );
		Quaternion targetRotation = m_layout.GetCardTargetRotation( a_card, m_cards );
		Vector3 targetScale = m_layout.GetCardTargetScale( a_card, m_cards );
		// Flight path to the target position
		a_card.MotionController.SetTarget( base.transform, targetPosition, targetRotation, targetScale, lossyScale, AddCardDuration, a_flightPath );
	}

	public void RepositionCard( Card a_card )
	{
		// Change the parent to this card container and update the target position and rotation
		Vector3 lossyScale = a_card.transform.lossyScale;
		CardContainer oldContainer = ( a_card.transform.parent != null ) ? a_card.transform.parent.GetComponent< CardContainer >() : null;
		a_card.transform.parent = this.transform;
		a_card.transform.localScale = Vector3.one;
		if( oldContainer == null )
		{
			lossyScale = a_card.transform.lossyScale;
		}
		Vector3 targetPosition = m_layout.GetCardTargetPosition( a_card, m_cards );
		Quaternion targetRotation = m_layout.GetCardTargetRotation( a_card, m_cards );
		Vector3 targetScale = m_layout.GetCardTargetScale( a_card, m_cards );
		// A card already moving is retargeted in flight, so it doesn't start a new flight path.
		if( a_card.MotionController.IsMoving )
		{
			a_card.MotionController.UpdateTarget( base.transform, targetPosition, targetRotation, targetScale, lossyScale, AddCardDuration );
		}
		else
		{
			// Note here, that by default the Card will rotate with a python flight path
			    // That is somewhat counter-intuitive for a card container, so we'll set the default
				// flight path to be empty
			a_card.MotionController.SetTarget( base.transform, targetPosition, targetRotation, targetScale, lossyScale, AddCardDuration, string.Empty );
		}
	}

	// Shuffles all the cards in the current container
	public virtual void Shuffle()
	{
		m_cards.Shuffle();
	}

	public Card GetTopCard<T>()
	{
		var cards = new List<Card>(m_cards);
		cards.Reverse();
		
		// Searches from the top down, returning the highest card of type T or null.
		return cards.FirstOrDefault(c => (typeof(T).IsAssignableFrom(c.GetType())));
	}

	private IEnumerator WaitForCardAdd( Card a_card )
	{
		// Wait for the card to be added to the container
		yield return StartCoroutine( a_card.MotionController.WaitForAnimation() );

		// Make sure the card is still in this container
		// NOTE: Really this shouldn't happen, but if the card was added and then
		// removed quickly enough to catch us off-guard, ignore
		if( a_card.Container == this )
		{
			OnCardAdded( a_card );
		}
	}

	public IEnumerator WaitForCardTransitions()
	{
		// Wait for the top most card in the container transition to complete
		// NOTE: Due to our ordering, the top most card is the LAST card in the list
		// NOTE: It's possible that the motion completion events can cause cards to be reordered or removed from the list, 
		//       so make sure we check each card when we do the wait and update our enumeration
		for( int i = m_cards.Count - 1; i >= 0; i-- )
		{
			// Make sure our index is clamped
			if( i >= m_cards.Count )
			{
				i = m_cards.Count - 1;
			}

			// Make sure we still have cards left
			if( m_cards.Count > i )
			{
				Card currentCard = m_cards[ i ];
				if( currentCard.MotionController.IsMoving )
				{
					yield return StartCoroutine( currentCard.MotionController.WaitForAnimation() );
				}
			}
		}
	}

	protected virtual void OnCardAdded( Card a_card )
	{
		if( m_hideCards )
		{
			a_card.Hide();
		}
		a_card.CardTemplate.Darken = CheckDarken(a_card);

		if( OnCardAddedEvent != null )
		{
			OnCardAddedEvent( a_card );
		}
	}

	protected virtual void OnCardRemoved( Card a_card )
	{
		// Removed cards are always reactivated, in case this container had them disabled.
		a_card.gameObject.SetActive( true );

		// Disable custom handlers
		a_card.ClickAction -= m_cardClickAction;
		a_card.CancelAction -= m_cardCancelAction;
		a_card.OnCardSelected -= OnCardSelected;

		if( OnCardRemovedEvent != null )
		{
			OnCardRemovedEvent( a_card );
		}
	}

	public void Hide()
	{
		if( m_showHideToggle != null )
		{
			m_showHideToggle.Toggle( MotionControllerToggle.State.Off );
			// Cards are disabled only after the container's hide motion finishes, so they stay
			// visible while it animates out.
			StartCoroutine(WaitAndDisableCards(true));
		}
		else
		{
			DisableCards(true);
		}
	}

	public void Show()
	{
		// Cards are enabled before the show motion, so they are visible as it animates in.
		DisableCards(false);
		if( m_showHideToggle != null )
		{
			m_showHideToggle.Toggle( MotionControllerToggle.State.On );
		}
	}

	private void DisableCards(bool tf)
	{
		foreach( Card c in m_cards )
		{
			c.gameObject.SetActive(!tf);
		}
		
		// Cache it here as some actions wait before happening, missing their chance to change state.
		m_cardsDisabled = tf;
	}

	private IEnumerator WaitAndDisableCards(bool tf)
	{
		yield return StartCoroutine(MotionController.WaitForAnimation());
		DisableCards(tf);
	}

	public virtual void RepositionCards()
	{
		foreach( Card card in m_cards )
		{
			RepositionCard( card );
		}
	}

	public void Clear()
	{
		// Destroy all the cards
		foreach( Card card in m_cards )
		{
			Destroy( card.gameObject );
		}
		
		// Empty the container!
		m_cards.Clear();
	}

	protected virtual void OnCardSelected( Card a_card, bool a_selected )
	{
		// Notify event subscriber(s)
		if( OnCardSelectedEvent != null )
		{
			OnCardSelectedEvent( a_card, a_selected );
		}

		// Allow custom layouts to respond to card selection as well
		m_layout.OnCardSelected( a_card, m_cards, a_selected );

		// Update the selection highlight
		foreach( Card card in Cards )
		{
			card.HideSelection = HideSelection;
		}
		
		// If sub-classes are also implementing the post select behaviour, we want to allow them
		// to call bass methods anywhere in their code, so the card transition is handled through
		// an update call
		if( m_repositionOnSelection )
		{
			RepositionCards();
		}
	}

	public void CacheTransform()
	{
		m_cachedLocalPosition = transform.localPosition;
		m_cachedLocalRotation = transform.localRotation;
		m_cachedLocalScale = transform.localScale;
	}

	public void RestoreTransform()
	{
		transform.localPosition = m_cachedLocalPosition;
		transform.localRotation = m_cachedLocalRotation;
		transform.localScale = m_cachedLocalScale;
	}

	public void MoveToGameCamera()
	{
		Camera uiCamera = UIManager.Instance.Camera3D.camera;
		Camera playerCamera = PlayerCamera.Instance.camera;
		int layer = LayerMask.NameToLayer("3DUIGame");
		MoveToCamera(uiCamera, playerCamera, layer, true);
	}

	public void MoveToPaperdollCamera()
	{
		Camera uiCamera = UIManager.Instance.Camera3D.camera;
		Camera paperdollCamera = UIManager.Instance.PaperdollCamera; 
		int layer = LayerMask.NameToLayer("Paperdoll");
		MoveToCamera(uiCamera, paperdollCamera, layer, true);
	}

	public void MoveToUICamera( Camera a_oldCamera )
	{
		Camera uiCamera = UIManager.Instance.Camera3D.camera;
		int layer = LayerMask.NameToLayer("3DUI");
		MoveToCamera(a_oldCamera, uiCamera, layer, false);
	}

	private void MoveToCamera(Camera a_from, Camera a_to, int a_layer, bool a_depthPass)
	{		
		// Save the card container's relative position
		Vector3 normalizedPosition = a_from.WorldToViewportPoint( transform.position );
		
		// Save the card container direction
		Vector3 direction = a_from.transform.InverseTransformDirection( transform.forward );
		Vector3 upVector = a_from.transform.InverseTransformDirection( transform.up );
		
		// Save the scale
		Vector3 scale = transform.localScale;
		
		// Calculate the original scale
		float worldScale = Vector3.Distance( transform.position, a_from.transform.position );
		
		// Move the card container to the new position
		Vector3 newPosition = a_to.ViewportToWorldPoint( normalizedPosition );
		
		// Move the card container in the new direction
		Vector3 newDirection = a_to.transform.TransformDirection( direction );
		Vector3 newUpVector = a_to.transform.TransformDirection( upVector );
		
		// Calculate the new scale
		float newScale = Vector3.Distance( newPosition, a_to.transform.position );
		
		// Update the transform
		transform.position = newPosition;
		transform.rotation = Quaternion.LookRotation( newDirection, newUpVector );
		// worldScale is zero if the container sits exactly at the old camera's position, and the
		// division then yields a non-finite scale.
		transform.localScale = scale * ( newScale / worldScale );
		
		// Place the paperdoll in the proper layer
		ObjectUtils.SetLayerRecursively( gameObject, a_layer );
	}	

	public void FlipCards( bool a_tf, bool a_repostionCards )
	{
		foreach( Card card in m_cards )
		{
			card.Flipped = a_tf;
		}

		if( a_repostionCards )
		{
			RepositionCards();
		}
	}

	public void DiscardAll()
	{
		// Each DealCard must take TopCard out of this container, or this loop never ends.
		while( m_cards.Count > 0 )
		{
			CardManager.Instance.DealCard( this, DeckManager.Instance.GetDiscardDeck( TopCard ) );
		}
	}
    
	public virtual void BringToFrontStart( Card a_card )
	{
		m_cards.Remove( a_card );
		m_cards.Add( a_card );
		RepositionCards();
	}

	public virtual void BringToFrontStop( Card a_card )
	{
		// Nothing to do here
	}

	public void SendToBack( Card a_card )
	{
		// Does nothing if the card is already first or the list is empty.
		if( m_cards.Count > 0 
		   && m_cards[ 0 ] != a_card )
		{
			m_cards.Remove( a_card );
			m_cards.Insert( 0, a_card );
			// Repositions with zero duration so reordered cards snap instead of animating, and the
			// configured duration is restored afterwards.
			float previousDuration = m_addCardDuration;
			m_addCardDuration = 0.0f;
			RepositionCards();
			m_addCardDuration = previousDuration;
		}
	}

	public void DestroyCard( Card a_card )
	{
		if( m_cards.Contains( a_card ) )
		{
			RemoveCard( a_card );
			Destroy( a_card.gameObject );
		}
	}

	public void SortByDifficulty()
	{
		// With no fuzziness curves set, sorting falls back to a plain shuffle. An empty container
		// with curves set is left as is.
		if (m_sortFuzziness == null)
		{
			Shuffle();	
		}
		else if (m_cards.Count > 0)
		{
			// Determine min and max
			int min = int.MaxValue, max = int.MinValue;
			foreach( var card in m_cards )
			{
				min = Mathf.Min( min, card.Difficulty );
				max = Mathf.Max( max, card.Difficulty );
			}
			
			List<Card> remainingCards = new List<Card>(m_cards);
			List<Card> sortedCards = new List<Card>();
			remainingCards.Shuffle();

			// Go up through and find cards with that difficulty
			for (int i = min; i <= max; ++i)
			{
				// Player level as a fraction of the max level, 0 to 1. It blends between the Min
				// and Max fuzziness curves, so higher levels take the Max curve more.
				var normalizedPlayerLevel = (float)Player.Instance.Level / Player.Instance.PlayerLevelSettings.MaxLevel;
				var range = GetFuzzinessRange( m_sortFuzziness, normalizedPlayerLevel, sortedCards.Count );
			
				// Searched in shuffled order, so among cards inside the window the pick is random.
				// Each pass drains every remaining card within i±range before i advances, and
				// range is recomputed after each pick because it depends on how many cards are
				// already sorted.
				var index = remainingCards.FirstOrDefault( c => (c.Difficulty >= i-range && c.Difficulty <= i+range) );
				while( index != null )
				{
					sortedCards.Add( index );
					remainingCards.Remove( index );
					
					range = GetFuzzinessRange( m_sortFuzziness, normalizedPlayerLevel, sortedCards.Count );
					index = remainingCards.FirstOrDefault( c => (c.Difficulty >= i-range && c.Difficulty <= i+range) );
				}
			}
			
			// Only cards picked by some window are kept. A card whose difficulty never falls in
			// any i±range is dropped from m_cards here. The window is never below ±0 and i steps
			// through every integer from min to max, so with curve values of zero or more every
			// card is picked.
			m_cards = new List<Card>(sortedCards);
			
			if (m_debug)
			{
				string difficultyString = "Difficulty Distribution for " + gameObject.name + ": \n";
				foreach( var card in m_cards )
				{
					difficultyString += card.Difficulty + "\n"; 
				}
				
				Debug.Log( difficultyString );
			}
		}
	}

	private int GetFuzzinessRange( DifficultyFuzziness a_fuzziness, float a_normalisedPlayerLevel, int a_cardCount )
	{
		// Curves are sampled by how far through the sort we are, 0 at the first card up to 1 at
		// m_cards.Count.
		var min = a_fuzziness.Min.Evaluate( Mathf.InverseLerp( 0.0f, m_cards.Count, a_cardCount ) );
		var max = a_fuzziness.Max.Evaluate( Mathf.InverseLerp( 0.0f, m_cards.Count, a_cardCount ) );
		
		var range = Mathf.Lerp( min, max, a_normalisedPlayerLevel );
		// Converts the curve value to a difficulty window in card counts. Example: 20 cards with a
		// blended value of 0.15 gives FloorToInt(3.0), so ±3 difficulty.
		return Mathf.FloorToInt( m_cards.Count * range );
	}

	public void MoveCardIndex( Card a_card, int a_index )
	{
		if( m_cards.Contains( a_card ) )
		{
			m_cards.Remove( a_card );
			// Clamped after removal, so the largest index appends the card at the end.
			var newIndex = Mathf.Clamp(a_index, 0, m_cards.Count);
			m_cards.Insert( newIndex, a_card );
		}
	}

	public void Refill()
	{
		if( m_refillContainer != null )
		{
			// Same rule as DiscardAll: each deal must remove a card from the refill container.
			while( m_refillContainer.Cards.Count > 0 )
			{
				CardManager.Instance.DealCard( m_refillContainer, this );
			}

			SortByDifficulty();
			RepositionCards();
		}
	}

	protected virtual bool CheckDarken( Card a_card )
	{
		return false;
	}

	public void CreateGameCameraTransform()
	{
		GameObject uiCameraObject = new GameObject( name + " Game Camera Transform" );
		m_gameCameraTransform = uiCameraObject.transform;
		m_gameCameraTransform.parent = PlayerCamera.Instance.transform;
		m_gameCameraTransform.position = this.transform.position;
		m_gameCameraTransform.rotation = this.transform.rotation;
		
		// Cache our previous ui camera transform
		m_uiCameraTransform = this.transform.parent;
	}

	public void CreatePaperdollCameraTransform()
	{
		GameObject paperdollCameraObject = new GameObject( name + " Paperdoll Camera Transform" );
		m_paperdollCameraTransform = paperdollCameraObject.transform;
		m_paperdollCameraTransform.parent = UIManager.Instance.PaperdollCamera.transform;
		m_paperdollCameraTransform.position = this.transform.position;
		m_paperdollCameraTransform.rotation = this.transform.rotation;
		
		// Cache our previous ui camera transform
		m_uiCameraTransform = this.transform.parent;
	}

	public void DetachFromUICameraTransform()
	{
		// Set us up to occupy the card container camera's space
		this.transform.parent = null;
	}

	public void AttachToGameCameraTransform()
	{
		// Cache the local transform on all our cards
		foreach( Card c in m_cards )
		{
			c.CacheTransform();
		}
		
		// Set us up to occupy the card container camera's space
		this.transform.parent = m_gameCameraTransform;
		this.transform.localPosition = Vector3.zero;
		this.transform.localRotation = Quaternion.identity;
		
		// Restore the local transform for all our cards
		foreach( Card c in m_cards )
		{
			c.RestoreTransform();
		}
	}
	
	public void DetachFromGameCameraTransform()
	{
		// Cache the local transform on all our cards
		foreach( Card c in m_cards )
		{
			c.CacheTransform();
		}
		
		// Set us up to occupy the card container camera's space
		this.transform.parent = m_uiCameraTransform;
		// One-shot: after detaching, the cached UI parent is cleared, so a second call parents to
		// null.
		m_uiCameraTransform = null;
		
		// Restore the local transform for all our cards
		foreach( Card c in m_cards )
		{
			c.RestoreTransform();
		}
	}

	public void DestroyGameCameraTransform()
	{
		// Valid only after CreateGameCameraTransform, since the field is otherwise unset.
		Destroy( m_gameCameraTransform.gameObject );
	}

	public void DestroyPaperdollCameraTransform()
	{
		Destroy( m_paperdollCameraTransform.gameObject );
	}
	
	private void OnCardShown( Card a_card )
	{
		if( m_sendShowCardToBack )
		{
			SendToBack( a_card );
		}
		
		// Notify the event subscriber(s)
		if( OnCardShownEvent != null )
		{
			OnCardShownEvent( a_card );
		}
	}
}
