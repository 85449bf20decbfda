using System;
using System.Linq;
using InControl;
using UnityEngine;

/// <summary>
/// The card table's UI: the panels, cameras and input bindings the game reaches by name.
/// </summary>
public class UIManager : MonoBehaviour
{
	[SerializeField]
	private Camera m_camera2D;
	[SerializeField]
	private Camera m_camera3D;
	[SerializeField]
	private Camera m_paperdollCamera;
	[SerializeField]
	private MainNavBar m_primaryNavBar;
	[SerializeField]
	private StartOptions m_startOptions;
	[SerializeField]
	private UIEncounterEventPanel m_encounterEventPanel;
	[SerializeField]
	private UIDarken m_darken;
	[SerializeField]
	private UIDarken m_darkenStrip;
	[SerializeField]
	private FadeUITexture m_blackFade;
	[SerializeField]
	private ComparePanelManager m_comparePanelManager;
	[SerializeField]
	private UICardChoice m_cardChoiceUI;
	[SerializeField]
	private IUITween m_handsTween;
	[SerializeField]
	private IUITween m_combatHUD;
	[SerializeField]
	private UIDeckBuilder m_deckBuilder;
	[SerializeField]
	private InputScreen m_inputScreen;
	[SerializeField]
	private UIDeathPanel m_deathPanel;
	[SerializeField]
	private EquipPrompt m_equipPrompt;
	[SerializeField]
	private InventoryPanelManager m_inventoryPanelManager;
	[SerializeField]
	private UIIndicators m_indicators;
	[SerializeField]
	private GameObject[] m_models;
	[SerializeField]
	private UIInputSprite.Binding[] m_inputBindings;

	private static UIManager m_instance;

	public delegate void OnGenericClickHandler();

	/// <summary>
	/// Raised for every click, whatever it lands on.
	/// </summary>
	public event OnGenericClickHandler OnGenericClick;

	public static UIManager Instance { get { return m_instance; } }

	public Camera Camera2D { get { return m_camera2D; } }
	public Camera Camera3D { get { return m_camera3D; } }
	public Camera PaperdollCamera { get { return m_paperdollCamera; } }
	public MainNavBar PrimaryNavBar { get { return m_primaryNavBar; } }
	public StartOptions StartOptions { get { return m_startOptions; } }
	public UIEncounterEventPanel EncounterEventPanel { get { return m_encounterEventPanel; } }
	public UIDarken Darken { get { return m_darken; } }
	public UIDarken DarkenStrip { get { return m_darkenStrip; } }
	public FadeUITexture BlackFade { get { return m_blackFade; } }
	public ComparePanelManager ComparePanelManager { get { return m_comparePanelManager; } }
	public UICardChoice CardChoiceUI { get { return m_cardChoiceUI; } }
	public IUITween HandsTween { get { return m_handsTween; } }
	public IUITween CombatHUD { get { return m_combatHUD; } }
	public UIDeckBuilder DeckBuilder { get { return m_deckBuilder; } }
	public InputScreen InputScreen { get { return m_inputScreen; } }
	public UIDeathPanel DeathPanel { get { return m_deathPanel; } }
	public EquipPrompt EquipPrompt { get { return m_equipPrompt; } }
	public InventoryPanelManager InventoryPanelManager { get { return m_inventoryPanelManager; } }
	public UIIndicators Indicators { get { return m_indicators; } }

	private void Awake()
	{
		m_instance = this;
		UICamera.genericEventHandler = gameObject;
	}

	private void OnDestroy()
	{
		m_instance = null;
	}

	/// <summary>
	/// On the map with no encounter under way, and in a shop showing its own menu, the nav bar's
	/// select button (the inventory key) opens the inventory, as closing it returns to one of those
	/// two; elsewhere, as over the shop's stock list, whose menu refuses the inventory's, it has no
	/// action.
	/// </summary>
	private void Update()
	{
		GameState state = Game.Instance.ActiveGameState;
		MenuManager menuManager = MenuManager.Instance;
		bool inventory = (state is GameState_Map && Encounter.Instance == null) || (state is GameState_Level_Play && Shop.Instance != null && !menuManager.StackContains(menuManager.ShopMenu));
		m_primaryNavBar.SelectButton.Action = inventory ? () => m_inventoryPanelManager.OpenInventory() : (System.Action)null;
	}

	/// <summary>
	/// NGUI sends every click here too, as this object is its generic event handler.
	/// </summary>
	private void OnClick()
	{
		if (OnGenericClick != null)
		{
			OnGenericClick();
		}
	}

	/// <summary>
	/// Sprite names follow "icon_" and the lower-case category name, e.g. "icon_token".
	/// </summary>
	public static string GetEncounterCategoryIcon(Encounter.Category a_category)
	{
		return "icon_" + a_category.ToString().ToLower();
	}

	/// <summary>
	/// "icon_weapon" for Weapon; no type gives the general "icon_equipment".
	/// </summary>
	public static string GetEquipmentIcon(Type a_type)
	{
		return a_type != null ? "icon_" + a_type.Name.ToLower() : "icon_equipment";
	}

	/// <summary>
	/// The card type's name less "Card", e.g. "icon_encounter" for EncounterCard.
	/// </summary>
	public static string GetCardIcon(Type a_type)
	{
		return "icon_" + a_type.Name.Replace("Card", string.Empty).ToLower();
	}

	/// <summary>
	/// Keyboard bindings are named by key text (e.g. "Mouse0"), gamepad ones by input name.
	/// </summary>
	public UIInputSprite.Binding GetInputBinding(string a_inputName)
	{
		return m_inputBindings.FirstOrDefault(b => b.InputName == a_inputName);
	}

	public UIInputSprite.Binding GetControllerBinding(InputControlType a_inputControlType, string a_inputName)
	{
		return m_inputBindings.FirstOrDefault(b => b.InputControlType == a_inputControlType && b.InputName == a_inputName);
	}

	/// <summary>
	/// Refreshes every input sprite below this object for the current controller.
	/// </summary>
	public void UpdateUIInputs(bool a_includeInactive)
	{
		foreach (UIInputSprite inputSprite in GetComponentsInChildren<UIInputSprite>(a_includeInactive))
		{
			inputSprite.SendMessage("OnEnable");
		}
	}

	public void HideModels(bool a_hide)
	{
		foreach (GameObject model in m_models)
		{
			model.SetActive(!a_hide);
		}
	}
}
