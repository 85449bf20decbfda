/*
 * Blessing or curse card: its type picks the reported card type, and activating it deals it into
 * the player's modifier hand before the base activation runs.
 */
using System;
using UnityEngine;

public class ModifierCard : Card
{
	public enum ModifierType
	{
		Blessing = 0,
		Curse = 1,
	}

	[SerializeField]
	private bool m_useEventResults;

	[SerializeField]
	private ModifierType m_type;

	[SerializeField]
	private Modifier m_modifierPrefab;

	public override string ValueString
	{
		get
		{
			// Outside a shop the value string is empty; while a shop exists it is the localized
			// STAT_VALUE text filled with Value.
			return (!(Shop.Instance != null)) ? string.Empty : UIUtils.GetString("STAT_VALUE", new object[1] { Value });
		}
	}

	public override CardType CardType
	{
		get
		{
			switch (m_type)
			{
			case ModifierType.Blessing:
				return global::CardType.Blessing;
			case ModifierType.Curse:
				return global::CardType.Curse;
			default:
				// Any value beyond the two defined types throws, for example a type cast from 2.
				throw new NotSupportedException();
			}
		}
	}

	public override bool UseMetaModifiers
	{
		get
		{
			return true;
		}
	}

	public override bool UseEventResults
	{
		get
		{
			return m_useEventResults;
		}
	}

	public ModifierType Type
	{
		get
		{
			return m_type;
		}
		set
		{
			m_type = value;
		}
	}

	public Modifier ModiferPrefab
	{
		get
		{
			return m_modifierPrefab;
		}
		set
		{
			m_modifierPrefab = value;
		}
	}

	public void SetUseEventResults(bool a_value)
	{
		m_useEventResults = a_value;
	}

	public override void Activate()
	{
		CardManager.Instance.DealCard(Container, DeckManager.Instance.PlayerModifierHand, this);
		base.Activate();
	}
}
