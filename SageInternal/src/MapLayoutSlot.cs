using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Card containers that sit in a grid layout in the Map game state
/// </summary>
public class MapLayoutSlot : CardContainer
{
	/// <summary>
	/// Values are powers of two so they can be combined as a mask.
	/// </summary>
	[Flags]
	public enum Category { None = 0, Default = 1, Stairs = 2, Boss = 4 };
	[SerializeField]
	private CardTemplate m_cardTemplatePrefab = null;
	[SerializeField]
	private Model m_model = null;
	[SerializeField]
	[HideInInspector]
	private Vector2 m_gridPosition = Vector2.zero;
	[HideInInspector]
	[SerializeField]
	private MapLayoutSlot.Category m_allowedCategories = 0;
	[SerializeField]
	private SimplePathNode m_simplePathNode = null;
	private bool m_isUnlocked = false;
	private Card m_activeCard = null;
	private bool m_canChangeLock = true;
	private List<Spice> m_spices = new List<Spice>();

	/// <summary>
	/// Gets and sets the allowed categories
	/// </summary>
	public MapLayoutSlot.Category AllowedCategories { get { return m_allowedCategories; } set { m_allowedCategories = value; } }
	public SimplePathNode SimplePathNode { get { return m_simplePathNode; } }
	/// <summary>
	/// Gets the list of spices
	/// </summary>
	public List<Spice> Spices { get { return m_spices; } }
	/// <summary>
	/// Sets the active card
	/// </summary>
	public Card ActiveCard { set { m_activeCard = value; } }

	public Vector2 GridPosition
	{
		get
		{
			return m_gridPosition;
		}
		set
		{
			m_gridPosition = value;
			// Keeps the path node in step so pathfinding uses the same grid position as the slot.
			if(m_simplePathNode != null)
			{
				m_simplePathNode.GridPosition = value;
			}
		}
	}

	public override UISelectable Selectable
	{
		get
		{
			// Falls back to the component on this object when no selectable was assigned.
			if(m_selectable == null)
			{
				return GetComponent<UISelectable>() as UISelectable;
			}
			else
			{
				return m_selectable;
			}
		}
	}

	public Vector2 Size
	{
		get
		{
			// Size comes from the card template's box collider, using x and z because the map lies
			// in the x-z plane.
			BoxCollider boxCollider = m_cardTemplatePrefab.collider as BoxCollider;
			return new Vector2(boxCollider.size.x, boxCollider.size.z);
		}
	}

	public bool IsComplete
	{
		get
		{
			if (TopCard == null)
			{
				return false;
			}
			// Only an EncounterCard can be complete; any other card type counts as not complete.
			EncounterCard encounterCard = TopCard as EncounterCard;
			return encounterCard != null && encounterCard.Complete;
		}
	}

	public bool IsUnlocked { get { return m_isUnlocked; } set { m_isUnlocked = value; } }

	public bool CanChangeLock { set { m_canChangeLock = value; } }

	protected override void Awake()
	{
		base.Awake();

		UpdateSlot();

		m_selectableClickAction = (s) => { OnSelectableClicked(); };
	}

	public void UpdateSlot()
	{
		// Slots with no allowed category are never selectable.
		if(AllowedCategories == 0)
		{
			Selectable.enabled = false;
		}
		else
		{
			foreach(Card card in m_cards)
			{
				card.CardTemplate.Highlight = false;
			}

			if(TopCard != null)
			{
				// Unlock state must be refreshed before selectability, which depends on it.
				this.IsUnlocked = CheckUnlock(this);
				// The player may select only an unlocked slot that is the last selected slot or
				// one step next to it.
				this.Selectable.IsSelectable = this.IsUnlocked && (this.IsNextTo(Map.Instance.MapLayout.LastSelectedSlot) || this == Map.Instance.MapLayout.LastSelectedSlot);
				TopCard.CardTemplate.Highlight = UISelectionManager.Instance.SelectedObject != TopCard.Selectable && this.IsUnlocked && !this.IsComplete;
			}
			else
			{
				this.Selectable.enabled = true;
			}
		}
	}

	protected override void OnCardAdded(Card a_card)
	{
		base.OnCardAdded(a_card);

		// When the player moves from this slot, the active card is set to the bottom of the deck.
		// if we collect cards while the active card is at the bottom of the deck then we need to
		// highlight the selectable immediately.
		if(UISelectionManager.Instance.SelectedObject == Selectable)
		{
			Selectable.OnSelect(true);
		}
		UpdateSlot();
	}

	protected override void OnCardRemoved(Card a_card)
	{
		base.OnCardRemoved(a_card);
		a_card.CardTemplate.Highlight = false;
		UpdateSlot();
	}

	private void OnSelectableClicked()
	{
		Map.Instance.OnSlotClicked(this);
	}

	public bool CheckUnlock(MapLayoutSlot a_slot)
	{
		if(a_slot.TopCard == null)
		{
			return false;
		}

		// While locking is frozen, the last unlock state is kept whatever the neighbours do.
		if(!m_canChangeLock)
		{
			return m_isUnlocked;
		}

		if(Map.Instance.PlayerCounter.CurrentSlot == this)
		{
			return true;
		}

		if(a_slot.IsComplete)
		{
			return true;
		}

		// A slot opens once any of its four edge neighbours is complete; diagonals do not count.
		if (Map.Instance.CheckSlotCompletion(new Vector2(a_slot.GridPosition.x, a_slot.GridPosition.y - 1)))
		{
			return true;
		}
		if (Map.Instance.CheckSlotCompletion(new Vector2(a_slot.GridPosition.x, a_slot.GridPosition.y + 1)))
		{
			return true;
		}
		if (Map.Instance.CheckSlotCompletion(new Vector2(a_slot.GridPosition.x - 1, a_slot.GridPosition.y)))
		{
			return true;
		}
		if (Map.Instance.CheckSlotCompletion(new Vector2(a_slot.GridPosition.x + 1, a_slot.GridPosition.y)))
		{
			return true;
		}

		return false;
	}

	private bool IsNextTo(MapLayoutSlot a_slot)
	{
		// Exactly one step along one axis; diagonal neighbours have magnitude about 1.41 and fail.
		return (a_slot.GridPosition - GridPosition).magnitude == 1;
	}

	/// <summary>
	/// Applies all the attached spices
	/// </summary>
	public void ApplySpices()
	{
		// Walks backward because a spice that completes removes itself from m_spices during Apply.
		for (int index = m_spices.Count - 1; index >= 0; index--)
		{
			m_spices[index].Apply();
		}
	}

	/// <summary>
	/// Adds a spice to this object
	/// </summary>
	/// <param name="a_spice"></param>
	public void AddSpice(Spice a_spice)
	{
		PlayerStatEventResult playerStatEventResult = a_spice.GetComponentInChildren<PlayerStatEventResult>();
		if (playerStatEventResult != null)
		{
			//Position it on the appropriate missing node.
			string nodeString = string.Empty;
			switch (playerStatEventResult.PlayerResource)
			{
				case PlayerStatEventResult.PlayerResourceEnum.Health:
					nodeString = "health";
					break;
				case PlayerStatEventResult.PlayerResourceEnum.Gold:
					nodeString = "gold";
					break;
				case PlayerStatEventResult.PlayerResourceEnum.Food:
					nodeString = "food";
					break;
			}

			a_spice.transform.parent = m_model.FindAttachNode(nodeString);
			a_spice.transform.localPosition = Vector3.zero;
			a_spice.transform.localRotation = Quaternion.identity;
		}

		a_spice.OnSpiceComplete += new Spice.OnSpiceCompletedHandler(OnSpiceComplete);
		m_spices.Add(a_spice);
	}

	/// <summary>
	/// Unsubscribes so a completed spice no longer holds a reference back to this slot.
	/// </summary>
	private void OnSpiceComplete(Spice a_spice)
	{
		a_spice.OnSpiceComplete -= OnSpiceComplete;
		m_spices.Remove(a_spice);
	}

	/// <summary>
	/// Recalls the active card to this slot
	/// </summary>
	public void RecallActiveCard()
	{
		// A card that has gone to a CabinetContainer is not brought back.
		if (m_activeCard != null && !(m_activeCard.Container is CabinetContainer))
		{
			CardManager.Instance.DealCard(m_activeCard.Container, this, m_activeCard);
			m_activeCard = null;
		}
	}

	protected override bool CheckDarken(Card a_card)
	{
		EncounterCard encounterCard = a_card as EncounterCard;
		if (encounterCard != null)
		{
			// Only finished encounters that cannot be repeated are shown darkened.
			return encounterCard.Complete && !encounterCard.CanRepeat;
		}
		
		return false;
	}
}
