using System;
using System.Linq;
using Domain.Model;
using Domain.Model.Data;
using UnityEngine;

/// <summary>
/// Property attribute that carries the equipment type it applies to.
/// </summary>
public class CachedEquipmentAttribute : PropertyAttribute
{
	public readonly Type type;

	/// <summary>
	/// Initializes a new instance of the <see cref="CachedEquipmentAttribute"/> class.
	/// </summary>
	/// <param name="type">Type.</param>
	public CachedEquipmentAttribute(Type type)
	{
		this.type = type;
	}
}

/// <summary>
/// Equipment card: equips into the player hand, or goes to the reserve deck when the slot is taken;
/// it also substitutes input bindings into its description.
/// </summary>
public class EquipmentCard : Card
{
	/// <summary>
	/// The choose card callback delegate.
	/// </summary>
	public delegate void ChooseCardDelegate(Card a_card, Card a_otherCard);
	
	#region Attributes
	[Serializable]
	public class CachedEquipmentReference
	{
		[ResourcesLink(typeof(Equipment))]
		public string m_equipmentPrefabPath;

		[HideInInspector]
		public SerializableSystemType m_equipmentType;
		[HideInInspector]
		public float m_equipmentStat;
		[HideInInspector]
		public Armour.Category m_armourCategory;
		[HideInInspector]
		public bool isTwoHanded;

		/// <summary>
		/// Cache the specified equipment data.
		/// </summary>
		/// <param name="a_equipmentPrefab">Equipment prefab.</param>
		public void CacheData(Equipment a_equipmentPrefab)
		{
			// A missing prefab leaves the previously cached type unchanged; the weapon and armour
			// checks below are false for null.
			if (a_equipmentPrefab) {
				m_equipmentType = new SerializableSystemType(a_equipmentPrefab.GetType());
			}

			if (a_equipmentPrefab is Weapon) {
				Weapon weapon = a_equipmentPrefab as Weapon;
				m_equipmentStat = weapon.Damage;
				isTwoHanded = weapon.IsTwoHanded;
			}

			if (a_equipmentPrefab is Armour) {
				Armour armour = a_equipmentPrefab as Armour;
				m_armourCategory = armour.ArmourCategory;
			}
		}
	}
	#endregion

	#region Persistent Fields
	[SerializeField]
	private bool m_useEventResults;

	[SerializeField]
	private CachedEquipmentReference m_equipmentRef;

	#endregion

	#region Transient Fields
	private Ability m_ability;

	private System.Action<Card> m_onUnZoom;
	private System.Action<Card> m_onCancelZoom;

	private ChooseCardDelegate m_onChooseNewCard;
	private ChooseCardDelegate m_onChooseOldCard;
	#endregion

	#region Action Key's
	private readonly string AttackKey = "{ATTACK}";
	private readonly string StunKey = "{STUN}";
	private readonly string WeaponKey = "{WEAPON}";
	private readonly string ArtifactKey = "{ARTIFACT}";
	private readonly string CounterKey = "{COUNTER}";
	private readonly string DodgeKey = "{DODGE}";
	private readonly string ModifierKey = "{MODIFIER}";
	#endregion

	#region Prefabs and Resources
	public Equipment EquipmentPrefab
	{
		get {
			// Loaded from Resources on each access and never cached, so callers should store the
			// result rather than read it repeatedly.
			if (m_equipmentRef != null) {
				return Resources.Load(m_equipmentRef.m_equipmentPrefabPath, typeof(Equipment)) as Equipment;
			}
			return null;
		}
	}
	#endregion
	
	#region Accessors
	/// <summary>
	/// Gets or sets the equipment data.
	/// </summary>
	/// <value>The equipment base.</value>
	public CachedEquipmentReference EquipmentRef { get { return m_equipmentRef; } set { m_equipmentRef = value; } }

	/// <summary>
	/// Gets the type of the equipment.
	/// </summary>
	/// <value>The type of the equipment.</value>
	public Type EquipmentType { get { return m_equipmentRef.m_equipmentType.SystemType; } }

	/// <summary>
	/// Set the ability.
	/// </summary>
	/// <value>The ability.</value>
	public Ability Ability { set { m_ability = value; } }

	/// <summary>
	/// Gets or sets the on choose new card command.
	/// </summary>
	/// <value>The on choose new card.</value>
	public ChooseCardDelegate OnChooseNewCard { get { return m_onChooseNewCard; } set { m_onChooseNewCard = value; } }

	/// <summary>
	/// Gets or sets the on choose old card command.
	/// </summary>
	/// <value>The on choose old card.</value>
	public ChooseCardDelegate OnChooseOldCard { get { return m_onChooseOldCard; } set { m_onChooseOldCard = value; } }

	/// <summary>
	/// Gets the type.
	/// </summary>
	/// <value>The type.</value>
	public override CardType CardType { get { return CardType.Equipment; } }

	/// <summary>
	/// Gets the value as a string.
	/// </summary>
	/// <value>The value string.</value>
	public override string ValueString { get { return UIUtils.GetString("STAT_VALUE", Value); } }

	/// <summary>
	/// Gets the name of the stat.
	/// </summary>
	/// <value>The name of the stat.</value>
	public override string StatName
	{
		get {
			Type equipmentType = m_equipmentRef.m_equipmentType.SystemType;
			// Exact type comparison, so subclasses of Weapon or Armour get no stat name.
			if (equipmentType == typeof(Weapon)) {
				return "STAT_DAMAGE";
			} else if (equipmentType == typeof(Armour)) {
				return "STAT_DEFENCE";
			}

			return string.Empty;
		}
	}

	/// <summary>
	/// Gets the stat.
	/// </summary>
	/// <value>The stat.</value>
	public override string Stat
	{
		get {
			Type equipmentType = m_equipmentRef.m_equipmentType.SystemType;
			if (equipmentType == typeof(Weapon)) {
				return m_equipmentRef.m_equipmentStat.ToString();
			}
			else if (equipmentType == typeof(Armour)) {
				return m_equipmentRef.m_armourCategory.ToString();
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// Gets the trait string.
	/// </summary>
	/// <value>The trait string.</value>
	public string TraitString
	{
		get { 
			string traitString = string.Empty;
			if (EquipmentPrefab.TraitTemplatePrefabs != null) {
				foreach (EquipmentTemplate trait in EquipmentPrefab.TraitTemplatePrefabs) {
					// Joins localised trait names with ", ", e.g. "Sharp, Heavy".
					if (traitString.Length != 0) traitString += ", ";
					traitString += UIUtils.GetString(trait.GetComponent<TraitInfo>().Name);
				}
			}
			return traitString;
		}
	}

	/// <summary>
	/// Gets the localised description.
	/// </summary>
	/// <value>The localised description.</value>
	public override string LocalisedDescription
	{
		get {
			string keyString = base.LocalisedDescription;

			// Each {KEY} placeholder is replaced with the current button or key for that input.
			keyString = keyString.Replace(AttackKey, GetButtonReplacementString("Attack"));
			keyString = keyString.Replace(StunKey, GetButtonReplacementString("Stun"));
			keyString = keyString.Replace(WeaponKey, GetButtonReplacementString("Weapon"));
			keyString = keyString.Replace(ArtifactKey, GetButtonReplacementString("Artifact"));
			keyString = keyString.Replace(CounterKey, GetButtonReplacementString("Counter"));
			keyString = keyString.Replace(DodgeKey, GetButtonReplacementString("Dodge"));
			keyString = keyString.Replace(ModifierKey, GetButtonReplacementString("Modifier"));

			return keyString;
		}
	}

	/// <summary>
	/// Gets a value indicating whether the card should use meta modifiers or not.
	/// </summary>
	/// <value><c>true</c> if use meta modifiers; otherwise, <c>false</c>.</value>
	public override bool UseMetaModifiers { get { return true; } }

	/// <summary>
	/// Gets a value indicating whether the equipment should use event results or not.
	/// </summary>
	/// <value><c>true</c> if use event results; otherwise, <c>false</c>.</value>
	public override bool UseEventResults { get { return m_useEventResults; } }

	/// <summary>
	/// Gets or sets the equipment prefab path.
	/// </summary>
	/// <value>The equipment prefab path.</value>
	public string EquipmentPrefabPath { get { return m_equipmentRef.m_equipmentPrefabPath; } set { m_equipmentRef.m_equipmentPrefabPath = value; } }
	
	/// <summary>
	/// Gets the fill card template.
	/// </summary>
	/// <value>The fill card template.</value>
	private FillCardTemplate FillCardTemplate { get { return m_cardTemplate as FillCardTemplate; } }
	#endregion Accessors

	#region Public Methods
	/// <summary>
	/// Se the use event results.
	/// </summary>
	/// <param name="a_value">Value.</param>
	public void SetUseEventResults(bool a_value)
	{
		m_useEventResults = a_value;
	}

	/// <summary>
	/// Activate this instance.
	/// </summary>
	public override void Activate()
	{		
		EquipmentHand equipmentHand = DeckManager.Instance.PlayerEquipmentHand;
		Card existingCard = equipmentHand.GetExistingCard(EquipmentType);
		// Activating without a prompt never replaces gear: if the slot is taken, the new card goes
		// to reserve.
		if (existingCard != null) {
			CardManager.Instance.DealCard(Container, DeckManager.Instance.ReserveDeck, this);
		} else {
			CardManager.Instance.DealCard(Container, equipmentHand, this);
		}

		base.Activate();
	}

	/// <summary>
	/// Actives the card.
	/// </summary>
	/// <param name="a_unZoom">Un zoom.</param>
	/// <param name="a_cancelZoom">Cancel zoom.</param>
	public override void ZoomActivate(System.Action<Card> a_unZoom, System.Action<Card> a_cancelZoom)
	{
		EquipmentHand equipmentHand = DeckManager.Instance.PlayerEquipmentHand;
		Card existingCard = equipmentHand.GetExistingCard(EquipmentType);
		if (existingCard != null) {
			// The unzoom callback is kept so the later Equip or Store choice can finish the zoom.
			m_onUnZoom = a_unZoom;
			PromptEquip(existingCard);
		} else {
			a_unZoom(this);
		}
	}

	/// <summary>
	/// Build the specified card.
	/// </summary>
	/// <param name="a_cardData">A card data.</param>
	public override void Build(CardData a_cardData, bool a_use2D)
	{
		base.Build(a_cardData, a_use2D);

		if (FillCardTemplate != null) {
			// A per-card copy of the art material, so changes on this card do not alter the shared
			// material.
			FillCardTemplate.Art = new Material(FillCardTemplate.Art);
		}
	}
	#endregion Public Methods
	
	#region Private Methods
	private void PromptEquip(Card a_existingCard)
	{
		UIManager uiManager = UIManager.Instance;
		uiManager.EquipPrompt.Show(this);
		// The compare panels only appear outside the shop, and are hidden under the same
		// condition.
		if (Shop.Instance == null) {
			uiManager.ComparePanelManager.ShowNew(true, this);
			uiManager.ComparePanelManager.ShowOld(true, a_existingCard);
		}
		DeckManager.Instance.ZoomContainer.ZoomCard(this, Container,
		                                            (Card c) => { PromptEquip_Equip(c, a_existingCard); }, "MENU_NAV_YES",
		                                            PromptEquip_Store, "MENU_NAV_NO");
	}

	private void PromptEquip_Equip(Card a_newCard, Card a_existingCard)
	{
		// Default equipment goes to its discard deck; other replaced gear goes to reserve.
		if (Player.Instance.DefaultEquipment.Any(d => d.CardData.Id == a_existingCard.CardData.Id)) {
			CardManager.Instance.DealCard(a_existingCard.Container, DeckManager.Instance.GetDiscardDeck(a_existingCard), a_existingCard);
		} else {
			CardManager.Instance.DealCard(a_existingCard.Container, DeckManager.Instance.ReserveDeck, a_existingCard);
		}
		m_onUnZoom(this);
		m_onUnZoom = null;

		UIManager uiManager = UIManager.Instance;
		if (Shop.Instance == null) {
			uiManager.ComparePanelManager.ShowNew(false, null);
			uiManager.ComparePanelManager.ShowOld(false, null);
		}
		uiManager.EquipPrompt.Show(null);
	}

	private void PromptEquip_Store(Card a_card)
	{
		m_onUnZoom(this);
		m_onUnZoom = null;

		UIManager uiManager = UIManager.Instance;
		if (Shop.Instance == null) {
			uiManager.ComparePanelManager.ShowNew(false, null);
			uiManager.ComparePanelManager.ShowOld(false, null);
		}
		uiManager.EquipPrompt.Show(null);
	}
	
	/// <summary>
	/// Raises the update event.
	/// </summary>
	private void Update()
	{
		if (FillCardTemplate != null) {
			if (m_ability) {
				// The fill grows from 0 to 1 as the cooldown recovers; with no ability the card
				// shows as full.
				FillCardTemplate.Fill = 1.0f - m_ability.CooldownPercent;
			} else {
				FillCardTemplate.Fill = 1.0f;
			}
		}
	}

	/// <summary>
	/// Caches the data.
	/// </summary>
	public void CacheData()
	{
		m_equipmentRef.CacheData(EquipmentPrefab);
	}

	/// <summary>
	/// Gets the button replacement string.
	/// </summary>
	/// <returns>The button replacement string.</returns>
	/// <param name="a_inputName">Input name.</param>
	private string GetButtonReplacementString(string a_inputName)
	{
		UIManager uiManager = UIManager.Instance;
		// Gamepad users see the localised button name. With keyboard and mouse, mouse bindings are
		// localised, while keyboard keys show their raw key text.
		if (InputManager.UseGamepad) {
			return UIUtils.GetString(uiManager.GetInputBinding(a_inputName).ButtonString);
		}

		string keyString = cInput.GetText(a_inputName);
		UIInputSprite.Binding binding = uiManager.GetInputBinding(keyString);
		if (keyString.Contains("Mouse")) {
			return UIUtils.GetString(binding.ButtonString);
		} else {
			return keyString;
		}
	}
	#endregion
}
