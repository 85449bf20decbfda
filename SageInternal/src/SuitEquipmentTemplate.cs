/*
 * An equipment template carrying one serialized suit out of four values, with Assassin as the
 * default.
 */
using UnityEngine;

public class SuitEquipmentTemplate : EquipmentTemplate
{
	public enum EquipmentSuit
	{
		Assassin,
		Holy,
		Hunter,
		Sorcery
	}
	
	[SerializeField] private EquipmentSuit m_suit = EquipmentSuit.Assassin;
	public EquipmentSuit Suit { get { return m_suit; } }
}
