/*
 * Passes once enough time has passed since the referenced block action last started, or since its
 * last blocking time, depending on m_blockCheckType. Without an assigned block action the check
 * fails.
 */
using UnityEngine;

public class ConditionBlockTime : Condition
{
    [SerializeField]
    private ActionBlock m_actionBlock;
    [SerializeField]
    private BlockCheckType m_blockCheckType;
    [SerializeField]
    private float m_timeSince;

    public enum BlockCheckType
    {
        BlockStart,
        BlockStop
    }

    private float m_cachedTimeSince;
    private float m_time;

    protected override void Start()
    {
        base.Start();

        m_cachedTimeSince = m_timeSince;
        // The threshold is drawn once per instance, within half a second either side of
        // m_timeSince. A value of 2 gives a threshold between 1.5 and 2.5, so copies of one
        // condition fire at staggered times.
        m_time = Random.Range(m_timeSince - 0.5f, m_timeSince + 0.5f);
    }

    protected override bool Check()
    {
        if (m_actionBlock == null)
        {
            return false;
        }

        float startTime;
        switch (m_blockCheckType)
        {
        case BlockCheckType.BlockStart:
            startTime = m_actionBlock.LastBlockingStartTime;
            break;
        case BlockCheckType.BlockStop:
            startTime = m_actionBlock.LastBlockingCurrentTime;
            break;
        default:
            throw new System.NotSupportedException();
        }

        // With a start time of 10 and a drawn threshold of 2.1, the check turns true from time
        // 12.1.
        return ((Time.time - startTime) >= m_time);
    }
}
