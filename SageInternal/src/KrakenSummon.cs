/*
 * Runs one Kraken summon. Summon clones the prefab. When a CardManager exists, the clone deals its
 * monster card onto the location's container and waits for the card to stop moving, then spawns
 * the card's AI there. When that spawner is destroyed, the card is discarded from the world and
 * the summon destroys itself.
 */
using UnityEngine;
using System;
using System.Collections;

public class KrakenSummon : MonoBehaviour
{
    [SerializeField]
    private MonsterCard m_monsterCardPrefab;

    // Calls DoSummon()
    public static void Summon(KrakenSummon a_prefab, Transform a_location)
    {
        KrakenSummon summon = UnityEngine.Object.Instantiate(a_prefab) as KrakenSummon;
        // The coroutine runs on the clone, so destroying the clone stops it.
        summon.StartCoroutine(summon.DoSummon(a_location));
    }

    private MonsterCard m_monsterCard;

    private AISpawner m_spawner;

    private void OnDestroy()
    {
        // Unity's bool test is false for a destroyed spawner, so the handler is removed only from
        // a live one.
        if (m_spawner)
        {
            m_spawner.OnAISpawnerDestroyed -= OnSpawnerDestroyed;
            m_spawner = null;
        }
    }

    // Deals the monster card to the location and waits for it to stop moving,
    // then spawns the card's AI at the location.
    private IEnumerator DoSummon(Transform a_location)
    {
        CardContainer fromContainer = ObjectUtils.GetChild<CardContainer>(a_location);
        CardContainer toContainer = ((Component)a_location).GetComponent<CardContainer>();
        // Without a CardManager no card is dealt; m_monsterCard stays null, so the later discard
        // step is skipped.
        if (CardManager.Instance != null)
        {
            m_monsterCard = CardManager.Instance.FakeDeal(fromContainer, toContainer, m_monsterCardPrefab) as MonsterCard;
            while (m_monsterCard.MotionController.IsMoving)
            {
                yield return null;
            }
        }

        m_spawner = ObjectUtils.Instantiate<AISpawner>(m_monsterCardPrefab.AISpawner, a_location);
        m_spawner.OnAISpawnerDestroyed += OnSpawnerDestroyed;
    }

    private void OnSpawnerDestroyed(AISpawner a_spawner, GameObject a_finalObject, ICombatEffectContainer a_finalEffectContainer)
    {
        m_spawner.OnAISpawnerDestroyed -= OnSpawnerDestroyed;
        m_spawner = null;

        if (m_monsterCard != null)
        {
            m_monsterCard.DiscardFromWorld();
            m_monsterCard = null;
        }

        ObjectUtils.Destroy(base.gameObject);
    }
}
