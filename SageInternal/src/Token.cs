/*
 * A token is a selectable scene object: clicking it runs a coroutine that changes the deck using
 * three inspector-assigned card sets (add, then remove, then unpin) and finally invokes the
 * OnActivate callback. Encounter cards go through DeckManager as prefabs. Other cards are
 * instantiated, initialized at the token's difficulty, given the deck's modifiers and put in the
 * deck's encounter container. EditorActivate makes the same changes to profile CardData without
 * scene objects, then records added encounter and equipment cards into decks capped by the player
 * level settings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Domain.Model;
using System.Linq;
using Domain.Model.Data;
using System;

public class Token : MonoBehaviour
{
	[SerializeField]
	private string m_id;
	[SerializeField]
	private List<UpgradeDescriptor> m_cardPrefabsToUpgrade = new List<UpgradeDescriptor>();
	[SerializeField]
	private CardSet m_cardSetToAdd;
	[SerializeField]
	private CardSet m_cardSetToRemove;
	[SerializeField]
	private CardSet m_cardSetToUnpin;
    [SerializeField]
    private EffectSet m_effectSet;
	[SerializeField]
	private Transform m_modelTransform;

	/// <summary>
	/// Difficulty handed to AddToDeck and InitializeRoutine for every card this token adds.
	/// </summary>
	private int m_difficulty;
	/// <summary>
	/// Defaults to -1; it is only stored and exposed here.
	/// </summary>
	private int m_boneIndex = -1;
	private string m_parentCardId;
	/// <summary>
	/// Invoked at the end of Activate. Subscribers combine through the property with += and -=, as
	/// TokenFloater does, so several handlers can run in subscription order.
	/// </summary>
	private OnActivateHandler m_onActivate;

	/// <summary>
	/// Looked up with GetComponent on each access; passed as the target of the glow effect.
	/// </summary>
	public Model Model
	{
		get { return GetComponent<Model>(); }
	}

	public int Difficulty
	{
		get { return m_difficulty; }
		set { m_difficulty = value; }
	}

	public string Id
	{
		get { return m_id; }
	}

	public string ParentCardId
	{
		get { return m_parentCardId; }
		set { m_parentCardId = value; }
	}

	public int BoneIndex
	{
		get { return m_boneIndex; }
		set { m_boneIndex = value; }
	}

	public OnActivateHandler OnActivate
	{
		get { return m_onActivate; }
		set { m_onActivate = value; }
	}

	public UISelectableItem Selectable
	{
		get { return GetComponent<UISelectableItem>(); }
	}

	public CardSet CardSetToAdd
	{
		get { return m_cardSetToAdd; }
	}

	public CardSet CardSetToRemove
	{
		get { return m_cardSetToRemove; }
	}

	public CardSet CardSetToUnpin
	{
		get { return m_cardSetToUnpin; }
	}

	/// <summary>
	/// The effect set is initialized before the selection hook is added, so OnSelected can trigger
	/// it. A click starts the activation coroutine.
	/// </summary>
	private void Start()
	{
        if(m_effectSet != null)
        {
            m_effectSet.Init();
        }
        Selectable.ClickAction = (UISelectable s) => { DoActivate(); };
		Selectable.OnSelectEvent += OnSelected;
	}

	/// <summary>
	/// Searches the token prefabs of encounter cards in the player's card set and returns the first
	/// whose Id matches, or null. The `t &amp;&amp;` test uses Unity's object truth check, so
	/// unassigned or destroyed entries are skipped.
	/// </summary>
	public static Token GetTokenById(string a_tokenId)
	{
		CardSet playerCardSet = Player.Instance.CardSet;
		foreach(Card card in playerCardSet.Cards)
		{
			EncounterCard encounterCard = card as EncounterCard;
			if(encounterCard != null)
			{
				Token foundToken = encounterCard.TokenPrefabs.FirstOrDefault(t => t && t.Id == a_tokenId);
				if(foundToken != null)
				{
					return foundToken;
				}
			}
		}
		return null;
	}

    private void DoActivate()
    {
        StartCoroutine(Activate());
    }

	[Serializable]
	public class UpgradeDescriptor
	{
		[UnityEngine.HideInInspector]
		public int Difficulty	= 0;
		public Card FromPrefab	= null;
		public Card ToPrefab	= null;
	}

	public delegate void OnActivateHandler(Token a_token);

	/// <summary>
	/// Steps run in a fixed order: add, remove, unpin, then callback. deckCards is a ToList copy of
	/// the deck's cards, so instances added here can be found by the remove and unpin lookups
	/// without changing the deck set itself.
	/// </summary>
	private IEnumerator Activate()
	{
		DeckManager deckManager = DeckManager.Instance;
		CardSet deckCardSet = deckManager.DeckCardSet;
		CardSetModifierContainer deckCardSetModifierContainer = deckManager.CardSetModifierContainer as CardSetModifierContainer;
		// First container whose card type is EncounterCard; non-encounter instances are placed in
		// it.
		CardContainer encounterCardContainer = deckCardSet.CardContainers.FirstOrDefault(p => p.CardType == typeof(EncounterCard));
		List<Card> deckCards = deckCardSet.Cards.ToList();
		if(m_cardSetToAdd)
		{
			// Sorted by GetOrder, so fortune cards come first and monsters last. OrderBy is
			// stable, so cards with the same rank keep their set order.
			IOrderedEnumerable<Card> orderedCards = m_cardSetToAdd.Cards.OrderBy(c => GetOrder(c));
			foreach(Card cardPrefab in orderedCards)
			{
				if(typeof(EncounterCard).IsAssignableFrom(cardPrefab.GetType()))
				{
					deckManager.AddToDeck(cardPrefab, m_difficulty);
				}
				else
				{
					GameObject cardObject = Instantiate(cardPrefab.gameObject) as GameObject;
					Card cardInstance = cardObject.GetComponent<Card>();
					// Waits for initialization to finish before copying modifiers and setting
					// ParentTokenId, so these values are written to a fully set-up card.
					yield return StartCoroutine(cardInstance.InitializeRoutine(m_difficulty));

					if(deckCardSetModifierContainer)
					{
						cardInstance.Modifiers.CopyFrom(deckCardSetModifierContainer.Modifiers);
					}

					cardInstance.CardData.ParentTokenId = m_id;
                    GameObject containerObject = encounterCardContainer.gameObject;
                    containerObject.GetComponent<CardContainer>().Add(cardInstance);

					// Monsters go to the end of the local list and equipment to the front; this
					// only affects the copy used by the lookups below. Instances of any other type
					// are destroyed.
					if(typeof(MonsterCard).IsAssignableFrom(cardInstance.GetType()))
					{
						deckCards.Add(cardInstance);
					}
					else if(typeof(EquipmentCard).IsAssignableFrom(cardInstance.GetType()))
					{
						deckCards.Insert(0, cardInstance);
					}
					else
					{
						Destroy(cardInstance.gameObject);
					}
				}
			}
		}

		if(m_cardSetToRemove)
		{
			foreach(Card cardPrefab in m_cardSetToRemove.Cards)
			{
				if(typeof(EncounterCard).IsAssignableFrom(cardPrefab.GetType()))
				{
					deckManager.RemoveFromDeck(cardPrefab);
				}
				else
				{
					// Non-encounter cards are matched by CardData.Id, and only the first match is
					// destroyed.
					Card cardInstance = deckCards.FirstOrDefault(c => c.CardData.Id == cardPrefab.CardData.Id);
					if(cardInstance)
					{
						Destroy(cardInstance.gameObject);
					}
				}
			}
		}

		if(m_cardSetToUnpin)
		{
			foreach(Card cardPrefab in m_cardSetToUnpin.Cards)
			{
				if(typeof(EncounterCard).IsAssignableFrom(cardPrefab.GetType()))
				{
					deckManager.UnpinInDeck(cardPrefab);
				}
				else
				{
					// Only the first pinned card with the matching id is unpinned.
					Card cardInstance = deckCards.FirstOrDefault(c => c.CardData.Id == cardPrefab.CardData.Id && c.CardData.Pinned);
					if(cardInstance)
					{
						cardInstance.CardData.Pinned = false;
					}
				}
			}
		}

		if(m_cardPrefabsToUpgrade.Count > 0)
		{
			throw new NotImplementedException();
		}

		// Runs after all deck changes; TokenFloater's handler detaches the token here.
		if(m_onActivate != null)
		{
			m_onActivate(this);
		}
	}

	/// <summary>
	/// Each added card becomes a CardData copy with a new GUID instance id, the given difficulty
	/// and this token's id. Copies whose prefab is an encounter or equipment card are also
	/// collected for deck recording and are finally appended to a_addedCardData.
	/// </summary>
	public void EditorActivate(CardManager a_cardManager, ProfileData a_profileData, List<CardData> a_addedCardData, PlayerLevelSettings a_playerLevelSettings,  int a_difficulty)
	{
		List<CardData> cardsToRecord = new List<CardData>();
		if(m_cardSetToAdd)
		{
			IOrderedEnumerable<Card> orderedCards = m_cardSetToAdd.Cards.OrderBy(c => GetOrder(c));
			foreach(Card cardPrefab in orderedCards)
			{
				CardData copy = new CardData(cardPrefab.CardData);
                copy.InstanceId = Guid.NewGuid().ToString();
                copy.Difficulty = a_difficulty;
				copy.ParentTokenId = m_id;
				CardData cardData = copy;
				a_profileData.CardSetData.CardData.Add(cardData);

				if(typeof(EncounterCard).IsAssignableFrom(cardPrefab.GetType()) || typeof(EquipmentCard).IsAssignableFrom(cardPrefab.GetType()))
				{
					cardsToRecord.Add(cardData);
				}
			}
		}

		if(m_cardSetToRemove)
		{
			foreach(Card cardPrefab in m_cardSetToRemove.Cards)
			{
				// Removes only the first profile entry whose Id matches.
				CardData cardData = a_profileData.CardSetData.CardData.FirstOrDefault(c => c.Id == cardPrefab.CardData.Id);
				if(cardData != null)
				{
					a_profileData.CardSetData.CardData.Remove(cardData);
				}
			}
		}

		if(m_cardSetToUnpin)
		{
			foreach(Card cardPrefab in m_cardSetToUnpin.Cards)
			{
				CardData cardData = a_profileData.CardSetData.CardData.FirstOrDefault(c => c.Id == cardPrefab.CardData.Id && c.Pinned);
				if(cardData != null)
				{
					cardData.Pinned = false;
				}
			}
		}

		if(m_cardPrefabsToUpgrade.Count > 0)
		{
			throw new NotImplementedException();
		}

        // Gives the deck size caps for this difficulty.
        PlayerLevelSettings.PlayerLevelInfo info = a_playerLevelSettings.GetLevelInfo(a_difficulty);
		foreach(CardData cardData in cardsToRecord)
		{
			List<CardData> listTorecordIn = null;
			int maxCount = 0;
			// The target deck comes from the prefab the card manager returns for the id. Cards
			// with an unknown id get no deck, but they are still reported in a_addedCardData.
			Card cardPrefab = a_cardManager.GetCardById(cardData.Id);
			if (cardPrefab != null)
			{
					if (typeof(EncounterCard).IsAssignableFrom(cardPrefab.GetType()))
					{
						listTorecordIn = a_profileData.EncounterDeckCardData;
						maxCount = info.EncounterCardCount;
					}
					else if (typeof(EquipmentCard).IsAssignableFrom(cardPrefab.GetType()))
					{
						listTorecordIn = a_profileData.EquipmentDeckData;
						maxCount = info.EquipmentCardCount;
					}
			}
			

			if(listTorecordIn != null)
			{
				
				// While the deck is full, one random card is removed from each lower difficulty,
				// starting at 0. Example: cap 3, deck difficulties {0,0,1}, new card difficulty 2:
				// i=0 removes one of the 0s, the count drops to 2, the loop stops and the card is
				// added. A difficulty-0 card skips the loop and is added only if there is room.
				for(int i = 0; i < cardData.Difficulty && listTorecordIn.Count >= maxCount; ++i)
				{
					List<CardData> toReplace = listTorecordIn.Where(c => c.Difficulty == i).ToList();
					if(toReplace.Count > 0)
					{
						// The int overload of Random.Range excludes the maximum, so the index
						// stays within 0..Count-1.
						CardData cardToReplace = toReplace[UnityEngine.Random.Range(0, toReplace.Count)];
						listTorecordIn.Remove(cardToReplace);
					}
				}

				if(listTorecordIn.Count < maxCount)
				{
					listTorecordIn.Add(cardData);
				}
			}
		}
		a_addedCardData.AddRange(cardsToRecord);
	}

	/// <summary>
	/// Ranks are tested in this order, so a type that matches several base types gets the first
	/// matching rank. Unmatched types rank 4.
	/// </summary>
	private int GetOrder(Card a_card)
	{
		Type cardType = a_card.GetType();
		if(typeof(FortuneCard).IsAssignableFrom(cardType))
		{
			return 0;
		}
		else if(typeof(EquipmentCard).IsAssignableFrom(cardType))
		{
			return 1;
		}
		else if(typeof(EncounterCard).IsAssignableFrom(cardType))
		{
			return 2;
		}
		else if(typeof(MonsterCard).IsAssignableFrom(cardType))
		{
			return 3;
		}
		return 4;
	}

	/// <summary>
	/// Only selection starts the glow; deselection does nothing.
	/// </summary>
	private void OnSelected(UISelectable a_selectable, bool a_selected)
	{
		if(a_selected && m_effectSet != null)
		{
            m_effectSet.Trigger("glow_start", Model);
		}
	}

	/// <summary>
	/// Logs the token name when the model reference is unset, then deactivates the model object.
	/// </summary>
	private void HideModel()
	{
		if(m_modelTransform == null)
		{
			Debug.LogError("token " + name + " is missing a reference to its model", this);
		}
		m_modelTransform.gameObject.SetActive(false);
	}
}
