/*
 * Base for stat cards; Awake caches the player singleton for subclasses.
 */
using UnityEngine;

public class StatCard : Card
{
	[SerializeField]
	private string m_iconName;

	protected Player m_player;

	protected override void Awake()
	{
		base.Awake();
		m_player = Player.Instance;
	}
}
