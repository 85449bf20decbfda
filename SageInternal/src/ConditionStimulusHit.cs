/*
 * Decides whether the Actor found through m_context is currently receiving a hit stimulus that
 * passes every configured filter: category mask, hit id, blocked state and block breaking. A
 * missing context, Actor or hit stimulus makes the check fail.
 */
using System;
using UnityEngine;

public class ConditionStimulusHit : Condition
{
    [SerializeField]
    private BehaviourUtils.Context m_context;

    [SerializeField]
    [HideInInspector]
    private CombatCategory m_categories = (CombatCategory)int.MaxValue;

    [SerializeField]
    private string m_hitId;

    [SerializeField]
    private bool m_blocked;

    [SerializeField]
    private bool m_onlyBlockBreaker;

	[SerializeField]
	private bool m_ignoreCategories;

    public CombatCategory Categories
    {
        get
        {
            return m_categories;
        }
        set
        {
            m_categories = value;
        }
    }

    // Returns true if a hit stimulus targeted at the GameObject node context is being received
    protected override bool Check()
    {
        GameObject obj = BehaviourUtils.GetContext(this, m_context);
        if (obj == null)
        {
            return false;
        }
        Actor component = obj.GetComponent<Actor>();
        if (component == null)
        {
            return false;
        }
        StimulusHit stimulusHit = component.ActiveStimulus as StimulusHit;
        if (stimulusHit == null)
        {
            return false;
        }
		// Passes when the effect's category shares at least one flag with the mask.
		if (!m_ignoreCategories && (stimulusHit.Effect.Container.Category & m_categories) == 0)
        {
            return false;
        }
		// A null or empty m_hitId accepts any hit id.
		if (!String.IsNullOrEmpty(m_hitId) && String.Compare(m_hitId, stimulusHit.Effect.HitId)!=0)
        {
            return false;
        }
        // Must match exactly, so with m_blocked false a blocked hit fails.
        if (m_blocked != stimulusHit.Blocked)
        {
            return false;
        }
        if (m_onlyBlockBreaker && !stimulusHit.BlockBreaker)
        {
            return false;
        }
        return true;
    }
}
