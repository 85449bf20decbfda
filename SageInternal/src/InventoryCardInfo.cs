/*
 * Inventory detail panel for one card. SetCard works out the card's category type (an equipment
 * subtype or the modifier type), sets the category icon and title, fills the card text, and fades
 * the panel with a Go tween after destroying any fade still running. The three-argument SetCard
 * also updates a status banner, showing either the equipped or the always-active panel with a
 * punch scale tween, or hiding both. InventoryCategoryData pairs an inventory category with a type
 * and derives the icon from that type.
 */
using System;
using UnityEngine;

public class InventoryCardInfo : MonoBehaviour
{
	public enum Status
	{
		AlwaysActive,
		Equipped,
		Hidden,
	};

	void Awake()
	{
		// Punch scale settings shared by both banner tweens; they are built only here, so Awake
		// must run before any status change.
		m_punchTweenConfig = new GoTweenConfig().scale(1.5f).setEaseType(GoEaseType.Punch);
	}
	
	public void SetCard(Card a_card)
	{
		// Cards that are neither equipment nor modifiers keep a null category type, which yields
		// an empty icon and title.
		System.Type categoryType = null;
		if (a_card != null)
		{
			if (typeof(EquipmentCard).IsAssignableFrom(a_card.GetType()))
			{
				// Uses the card's equipment type rather than the card class, so the icon and title
				// follow that type.
				categoryType = (a_card as EquipmentCard).EquipmentType;
			}
			else if (typeof(ModifierCard).IsAssignableFrom(a_card.GetType()))
			{
				categoryType = typeof(ModifierCard);
			}
		}

		SetCard(a_card, categoryType);
	}

	public void SetCard(Card a_card, System.Type a_categoryType)
	{
		// Stops an unfinished fade so two tweens do not drive the panel alpha at once.
		if (m_fadeTween != null)
		{
			m_fadeTween.destroy();
		}

		// The category icon and title are set even when the card is null.
		m_icon.spriteName = GetCategoryIcon(a_categoryType);
		UIUtils.SetLabelText(m_categoryTitle, GetCategoryTitle(a_categoryType));

		if (a_card != null)
		{
			UIUtils.SetLabelText(m_title, a_card.Title);

			m_value.text = a_card.ValueString;
			m_stat.text = a_card.StatValueString;

			m_description.text = a_card.LocalisedDescription;

            // The traits label is optional on this layout.
            if (m_traits != null)
            {
                EquipmentCard equipmentCard = a_card as EquipmentCard;
                if (equipmentCard != null)
                {
                    m_traits.text = equipmentCard.TraitString;
                }
                else
                {
                    m_traits.text = string.Empty;
                }
            }

			// Fading in waits for the configured delay; fading out starts at once.
			GoTweenConfig fadeConfig = new GoTweenConfig()
				.floatProp("alpha", 1f)
				.setDelay(m_fadeInDelay);
			m_fadeTween = Go.to(m_hidePanel, m_fadeDuration, fadeConfig);
		}
		else
		{
			GoTweenConfig fadeConfig = new GoTweenConfig()
				.floatProp("alpha", 0f);
			m_fadeTween = Go.to(m_hidePanel, m_fadeDuration, fadeConfig);
		}
	}

	public void SetCard(Card a_card, System.Type a_categoryType, Status a_status)
	{
		SetCard(a_card, a_categoryType);
		UpdateStatus(a_card, a_status);
	}
	
	/// <summary>
	/// The first match wins in this order; any other type, including null, yields an empty key.
	/// </summary>
	private string GetCategoryTitle(System.Type a_type)
	{
		if (typeof(Weapon).IsAssignableFrom(a_type))
		{
			return "MENU_WEAPONS_TITLE";
		}
		else if (typeof(Shield).IsAssignableFrom(a_type))
		{
			return "MENU_SHIELDS_TITLE";
		}
		else if (typeof(Armour).IsAssignableFrom(a_type))
		{
			return "MENU_ARMOUR_TITLE";
		}
		else if (typeof(Helm).IsAssignableFrom(a_type))
		{
			return "MENU_HELMS_TITLE";
		}
		else if (typeof(Gloves).IsAssignableFrom(a_type))
		{
			return "MENU_GLOVES_TITLE";
		}
		else if (typeof(Artifact).IsAssignableFrom(a_type))
		{
			return "MENU_ARTIFACTS_TITLE";
		}
		else if (typeof(Trinket).IsAssignableFrom(a_type))
		{
			return "MENU_TRINKETS_TITLE";
		}
		else if (typeof(ModifierCard).IsAssignableFrom(a_type))
		{
			return "MENU_BLESSINGS_AND_CURSES_TITLE";
		}

		return string.Empty;
	}

	private string GetCategoryIcon(System.Type a_categoryType)
	{
		// Equipment types get their own icon, while every modifier type shares the Blessing
		// category icon.
		if (typeof(Equipment).IsAssignableFrom(a_categoryType))
		{
			return UIManager.GetEquipmentIcon(a_categoryType);
		}
		else if (typeof(ModifierCard).IsAssignableFrom(a_categoryType))
		{
			return UIManager.GetEncounterCategoryIcon(Encounter.Category.Blessing);
		}

		return string.Empty;
	}

	private void UpdateStatus(Card a_card, Status a_status)
	{
		// Acts only when the status changes and all banner parts are assigned, so repeating the
		// current status does nothing.
		if (m_status != a_status && m_bannerTitle != null && m_equippedPanel != null && m_alwaysActivePanel != null)
		{
			// complete our equipped state.
			if (m_alwaysActiveTween != null)
			{
				// Running punch tweens are completed before the new alphas and a new tween are
				// applied.
				m_alwaysActiveTween.complete();
			}
			
			if (m_equippedTween != null)
			{
				m_equippedTween.complete();
			}
			
			// then apply the new status
			if (a_card != null && a_status != Status.Hidden)
			{
				// Either equipped or always active
				if (a_status == Status.AlwaysActive)
				{
					UIUtils.SetLabelText(m_bannerTitle, "MENU_INVENTORY_ALWAYS_ACTIVE");
					
					m_equippedPanel.alpha = 0f;
					m_alwaysActivePanel.alpha = 1f;
					
					m_alwaysActiveTween = Go.to(m_alwaysActivePanel.transform, 0.5f, m_punchTweenConfig);
				}
				else if (a_status == Status.Equipped)
				{
					UIUtils.SetLabelText(m_bannerTitle, "MENU_INVENTORY_EQUIPPED");
					
					m_equippedPanel.alpha = 1f;
					m_alwaysActivePanel.alpha = 0f;
					
					m_equippedTween = Go.to(m_equippedPanel.transform, 0.5f, m_punchTweenConfig);
				}
				
				// Stored only after a visible status has been applied.
				m_status = a_status;
			}
			else
			{
				// Hidden.
				m_bannerTitle.text = string.Empty;
				
				// Reached for Hidden or for a null card, which always hides the banner whatever
				// status was asked for.
				m_equippedPanel.alpha = 0f;
				m_alwaysActivePanel.alpha = 0f;
				
				m_status = Status.Hidden;
			}
		}
	}
	
	[SerializeField]
	private float m_fadeDuration = 0.5f;
	[SerializeField]
	private UIPanel m_hidePanel;
	[SerializeField]
	private UILabel m_title;
	[SerializeField]
	private UILabel m_value;
	[SerializeField]
	private UILabel m_stat;
    [SerializeField]
    private UILabel m_description;
    [SerializeField]
    private UISprite m_icon;
    [SerializeField]
    private UILabel m_categoryTitle;
    [SerializeField]
    private float m_fadeInDelay;
	[SerializeField]
	private UILabel m_bannerTitle;
	[SerializeField]
	private UIPanel m_equippedPanel;
	[SerializeField]
	private UIPanel m_alwaysActivePanel;
    [SerializeField]
    private UILabel m_traits;

	/// <summary>
	/// Starts as Hidden, so a first request for Hidden does nothing.
	/// </summary>
	private Status m_status = Status.Hidden;
	private GoTween m_equippedTween;
	private GoTween m_alwaysActiveTween;
	private GoTweenConfig m_punchTweenConfig;
	private GoTween m_fadeTween;
}

/// <summary>
/// Pairs an inventory category with the type used to choose its icon.
/// </summary>
public class InventoryCategoryData
{
	public enum Category
	{
		Modifier,
		Helm,
		Shield,
		Artifact,
		Trinket,
		Gloves,
		Weapon,
		Armour,
	}

	public Category category;
	public System.Type type;

	public InventoryCategoryData(Category a_category, System.Type a_type)
	{
		category = a_category;
		type = a_type;
	}
	
	/// <summary>
	/// Equipment types are checked first and use the equipment icon, other card types use the card
	/// icon, and anything else, including null, gives an empty string.
	/// </summary>
	public string Icon
	{
		get
		{
			if (type != null)
			{
				if (typeof(Equipment).IsAssignableFrom(type))
				{
					return UIManager.GetEquipmentIcon(type);
				}
				else if (typeof(Card).IsAssignableFrom(type))
				{
					return UIManager.GetCardIcon(type);
				}
			}

			return string.Empty;
		}
	}
}
