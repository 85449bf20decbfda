/*
 * Encounter card whose write-only Type setter swaps the template art between the entrance and exit
 * materials; other values leave the art unchanged.
 */
using UnityEngine;

public class StairCard : EncounterCard
{
	public enum StairType
	{
		Entrance = 0,
		Exit = 1,
	}

	[SerializeField]
	private Material m_entranceArt;

	[SerializeField]
	private Material m_exitArt;

	public StairType Type
	{
		set
		{
			switch (value)
			{
			case StairType.Entrance:
				m_cardTemplate.Art = m_entranceArt;
				break;
			case StairType.Exit:
				m_cardTemplate.Art = m_exitArt;
				break;
			}
		}
	}
}
