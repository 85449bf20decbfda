/*
 * Boss controller that turns dealt monster cards into spawned creatures. Add places each card's
 * spawner where the card lies and remembers the card-and-spawner pair. When that spawner reports
 * it was destroyed, the pair is dropped and the card goes to the dealer's discard deck. That frees
 * room under the spawner limit checked by AllowDeal. A static instance gives other code access,
 * and a phase counter rises with each OnDamaged call.
 */
using System.Collections.Generic;
using UnityEngine;

public class DealerController : BossController
{
	public class MonsterSpawner
	{
		public MonsterCard Card;
		public AISpawner Spawner;
	}

	private static DealerController m_instance;

	[SerializeField] private int m_maxMonsterSpawners = 3;

	private int m_phase;
	private List<MonsterSpawner> m_monsterSpawners = new List<MonsterSpawner>();

	public static DealerController Instance { get { return m_instance; } }
	public int Phase { get { return m_phase; } }
	/// <summary>
	/// For example, with the default limit of 3, dealing stops while three spawners are live and
	/// resumes as soon as one is destroyed.
	/// </summary>
	public bool AllowDeal { get { return m_monsterSpawners.Count < m_maxMonsterSpawners; } }
	public List<MonsterSpawner> MonsterSpawners { get { return m_monsterSpawners; } }

	protected override void Awake()
	{
		m_instance = this;
		base.Awake();
	}

	protected override void OnDestroy()
	{
		m_instance = null;
		base.OnDestroy();
	}

	/// <summary>
	/// Spawns the dealt card's creatures where the card lies; the card is discarded once they are
	/// all gone.
	/// </summary>
	public void Add(MonsterCard a_card)
	{
		Transform cardTransform = a_card.transform;
		AISpawner spawner = ObjectUtils.Instantiate(a_card.AISpawner, CombatEncounter.Instance.transform, cardTransform.position, cardTransform.rotation);
		// The subscription is how the card later finds its way to the discard deck. It is removed
		// again in OnSpawnerDestroyed.
		spawner.OnAISpawnerDestroyed += OnSpawnerDestroyed;

		m_monsterSpawners.Add(new MonsterSpawner { Card = a_card, Spawner = spawner });
	}

	public void OnDamaged()
	{
		// Phase counts damage events only; nothing in this class reads it.
		++m_phase;
	}

	private void OnSpawnerDestroyed(AISpawner a_spawner, GameObject a_finalObject, ICombatEffectContainer a_finalEffectContainer)
	{
		a_spawner.OnAISpawnerDestroyed -= OnSpawnerDestroyed;

		// The pair is found by its spawner, because the destroyed event carries only the spawner.
		MonsterSpawner monsterSpawner = m_monsterSpawners.Find(m => m.Spawner == a_spawner);
		m_monsterSpawners.Remove(monsterSpawner);

		MonsterCard card = monsterSpawner.Card;
		// The card moves from whatever container holds it into the dealer's discard deck.
		CardManager.Instance.DealCard(card.Container, DealerDescriptor.Instance.DiscardDeck, card);
	}
}
