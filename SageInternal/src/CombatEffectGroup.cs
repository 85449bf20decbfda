/*
 * Bundles child effects behind a set of filters and acts as their container. Most container
 * properties forward to the owning Container, while interception is always reported as off. When
 * weighted groups are set, each read of CombatEffects picks one group at random; with none, this
 * object's own CombatEffect children are used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CombatEffectGroup : CombatEffect, ICombatEffectContainer
{

    /// <summary>
    /// One weighted choice: Effects is the parent whose CombatEffect children form the group, and
    /// Weight is its relative chance.
    /// </summary>
    [Serializable]
    public class EffectGroup
    {
        public Transform Effects;
        public float Weight = 1f;
    }

    [SerializeField] Transform m_filters;
    [SerializeField] EffectGroup[] m_effects;
    [SerializeField] bool m_ignoreShowCard;

    public bool IgnoreShowCard
    {
        get { return m_ignoreShowCard; }
    }

    IEnumerable<CombatFilter> Filters
    {
        get
        {
            // Filters are the CombatFilter children of m_filters, or of this object itself when
            // m_filters is unset.
            return (m_filters != null ? m_filters : transform).GetChildren<CombatFilter>();
        }
    }

    /// <summary>
    /// Passes only when every filter accepts the target, with this group as the container. An empty
    /// filter list passes.
    /// </summary>
    public bool CheckFilters(Targetable a_target)
    {
        IEnumerable<CombatFilter> filters = Filters;
        int count = filters.Count();
        for (int i = 0; i < count; i++)
        {
            CombatFilter filter = filters.ElementAt(i);
            if (!filter.DoCheck(this, a_target))
                return false;
        }
        return true;
    }

    public override string ToString()
    {
        // Reads CombatEffects, so with weighted groups the text can differ from call to call.
        return string.Join(", ", CombatEffects.Select(e => e.ToString()).ToArray());
    }

    public Model Model
    {
        get { return Container.Model; }
    }

    /// <summary>
    /// Explicit interface member that exposes the base Source through the container interface.
    /// </summary>
    Targetable ICombatEffectContainer.Source
    {
        get { return Source; }
    }

    public EffectSet EffectSet
    {
        get { return Container.EffectSet; }
    }

    public CombatSourceInfo CombatSourceInfo
    {
        get { return Container.CombatSourceInfo; }
    }

    public CombatCategory Category
    {
        get { return Container.Category; }
    }

    public CombatStage Stage
    {
        get { return Container.Stage; }
    }

    public bool IsBlockable
    {
        get { return Container.IsBlockable; }
    }

    public bool IsInterceptable
    {
        get { return false; }
    }

    public IEnumerable<CombatEffect> CombatEffects
    {
        get
        {
			// Roulette pick. Weights 1 and 3 sum to 4; a roll of 2.5 passes 1, then reaches 4 ≥
			// 2.5 and picks the second group. With all weights zero the roll is 0 and the first
			// group is picked.
			Transform effects = transform;
			if (m_effects.Length > 0)
			{
				float weightT = 0f;
				for (int i = 0; i < m_effects.Length; i++)
					weightT += m_effects[i].Weight;
				float rand = UnityEngine.Random.Range(0f, weightT);
				float weightC = 0f;
				for (int i = 0; i < m_effects.Length; i++)
				{
					weightC += m_effects[i].Weight;
					if (weightC >= rand)
					{
						effects = m_effects[i].Effects;
						break;
					}
				}
			}
            return effects.GetChildren<CombatEffect>();
        }
    }
}
