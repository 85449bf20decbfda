/*
 * Holds a creature's serialized card art set and plural title, plus a spawner reference and court
 * flag that outside code sets through public setters.
 */
using UnityEngine;

public class AI : MonoBehaviour
{
	[SerializeField] private MonsterCardArtSet m_cardArtSet;
	[SerializeField] private string m_titlePlural;

	private AISpawner m_spawner;
	private bool m_isCourtAI;

	public MonsterCardArtSet CardArtSet { get { return m_cardArtSet; } }
	public string TitlePlural { get { return m_titlePlural; } }
	public AISpawner Spawner { get { return m_spawner; } set { m_spawner = value; } }
	public bool IsCourtAI { get { return m_isCourtAI; } set { m_isCourtAI = value; } }
}
