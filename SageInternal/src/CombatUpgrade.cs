/*
 * Applies its child combat effects to a targetable when every child filter accepts it, acting as
 * the effect container for those effects. Awake spawns the optional model under this transform and
 * initialises the effect set, so Apply should come after Awake. CombatEncounter instantiates these
 * upgrades and applies each one to the player and to every spawned AI.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.Model;
using Domain.Model.Data;
using UnityEngine;

public class CombatUpgrade : MonoBehaviour, ICombatEffectContainer
{
    [SerializeField]
    protected Model m_modelPrefab;

    [SerializeField]
    protected EffectSet m_effectSet;

    /// <summary>
    /// Parent for the filter components. When it is unassigned, filters are looked up under this
    /// object's own transform.
    /// </summary>
    [SerializeField]
    private Transform m_filters;

    private global::Model m_model;

    public IEnumerable<CombatFilter> Filters
    {
        get
        {
            return ObjectUtils.GetChildren<CombatFilter>(
                this.m_filters != null ? this.m_filters : this.transform);
        }
    }

    protected virtual void Awake()
    {
        if (this.m_modelPrefab)
        {
            this.m_model = global::Model.Create(
                this.m_modelPrefab,
                this.transform);
        }

        if (this.m_effectSet)
        {
            this.m_effectSet.Init();
        }
    }

    public void Apply(Targetable a_target)
    {
        // One rejecting filter skips every effect. Otherwise the target is wrapped in a
        // CombatTarget and the effects under this transform run with this upgrade as their
        // container.
        if (CheckFilters(a_target))
            CombatEffect.Apply(this, new CombatTarget(a_target), this.transform);
    }

    private bool CheckFilters(Targetable a_target)
    {
        IEnumerable<CombatFilter> filters = this.Filters;

        // Counts the filters once, then indexes them, stopping at the first DoCheck that returns
        // false. With no filters the check passes.
        for (int i = 0, c = filters.Count(); i < c; ++i)
        {
            CombatFilter filter = filters.ElementAt(i);

            if (!filter.DoCheck(this, a_target))
            {
                return false;
            }
        }

        return true;
    }

    #region ICombatEffectContainer implementation
    public Targetable Source
    {
        get
        {
            // Uses whatever Targetable sits on this object, which may be none.
            return this.GetComponent<Targetable>();
        }
    }

    public global::Model Model
    {
        get
        {
            return this.m_model;
        }
    }

    public EffectSet EffectSet
    {
        get
        {
            return this.m_effectSet;
        }
    }

    public IEnumerable<CombatEffect> CombatEffects
    {
        get
        {
            return ObjectUtils.GetChildren<CombatEffect>(this.transform);
        }
    }

    public CombatSourceInfo CombatSourceInfo
    {
        get
        {
            // The remaining members are fixed: no source info, default category, active stage, and
            // neither blockable nor interceptable.
            return null;
        }
    }

    public CombatCategory Category
    {
        get
        {
            return CombatCategory.Default;
        }
    }

    public CombatStage Stage
    {
        get
        {
            return CombatStage.Active;
        }
    }

    public bool IsBlockable
    {
        get
        {
            return false;
        }
    }

    public bool IsInterceptable
    {
        get
        {
            return false;
        }
    }
    #endregion
}
