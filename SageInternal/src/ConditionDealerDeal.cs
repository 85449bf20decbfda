/*
 * Passes when the dealer exists, is in phase m_phase and allows dealing, and when the AI across
 * all its monster spawners number fewer than m_enemyThreshold.
 */
using System.Linq;
using UnityEngine;

public class ConditionDealerDeal : Condition
{
    [SerializeField]
    private int m_phase;
    [SerializeField]
    private int m_enemyThreshold;

    protected override bool Check()
    {
        DealerController dealerController = DealerController.Instance;
        if (dealerController == null)
        {
            return false;
        }

        if (dealerController.Phase != m_phase)
        {
            return false;
        }

        if (!dealerController.AllowDeal)
        {
            return false;
        }

        // Warning: LINQ use
        int enemyCount = 0;
        var monsterSpawners = dealerController.MonsterSpawners;
        foreach (var monsterSpawner in monsterSpawners)
        {
            // Counts each spawner's AI with LINQ's Count(). With a threshold of 5, spawners
            // holding 2 and 2 pass, while 3 and 2 fail.
            enemyCount += monsterSpawner.Spawner.AI.Count();
        }

        // A threshold of 0 or below never passes, because the count starts at 0.
        if (enemyCount >= m_enemyThreshold)
        {
            return false;
        }

        return true;
    }
}
