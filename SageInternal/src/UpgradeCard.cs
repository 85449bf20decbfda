/*
 * Card carrying serialized upgrades and a prop prefab, reported as an upgrade type that uses meta
 * modifiers.
 */
using System;
using UnityEngine;

public class UpgradeCard : Card
{
	[SerializeField]
	private Upgrade[] m_upgrades;

	[SerializeField]
	private AnimatedProp m_propPrefab;

	public override CardType CardType
	{
		get
		{
			return global::CardType.Upgrade;
		}
	}

	public override bool UseMetaModifiers
	{
		get
		{
			return true;
		}
	}

	public Upgrade[] Upgrades
	{
		get
		{
			return m_upgrades;
		}
	}

	public AnimatedProp PropPrefab
	{
		get
		{
			return m_propPrefab;
		}
	}

	public override void Activate()
	{
		// Activating an upgrade card is unsupported and always throws.
		throw new NotSupportedException();
	}
}
