/*
 * Turns a combat effect into a buff on its target, and acts as the effect container for the
 * effects nested beneath it. Apply finds the Controller on the target and gives it a buff built by
 * the subclass's CreateBuff. Each subclass therefore only supplies its buff type and its own
 * settings. Model and EffectSet come from this effect's own container. The nested effects are the
 * CombatEffect children of this transform, and they also feed ToString, which each subclass
 * prefixes with its description.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.Model;
using Domain.Model.Data;
using UnityEngine;

public abstract class CombatEffectBuff : CombatEffect, ICombatEffectContainer
{
    [SerializeField]
    private string m_group;
    [SerializeField]
    private int m_maximumStacks;
    [SerializeField]
    private bool m_ignoreShowCard;

    abstract protected CombatBuff CreateBuff(Controller a_targetController);

    public string Group
    {
        get
        {
            return this.m_group;
        }
    }

    public int MaximumStackCount
    {
        get
        {
            return m_maximumStacks;
        }
    }

    public bool IgnoreShowCard
    {
        get
        {
            return m_ignoreShowCard;
        }
    }

    /// <summary>
    /// Does nothing when the target has no Targetable, or when that object has no Controller.
    /// Otherwise each application creates and adds exactly one new buff.
    /// </summary>
    protected override void Apply(ApplyContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            Controller controller =
                a_context.Target.Targetable.GetComponent<Controller>();
            
            if(controller != null)
            {
                CombatBuff buff = this.CreateBuff(controller);
                controller.AddBuff(buff);
            }
        }
    }

    public override string ToString()
    {
        // Joins the child effect descriptions with commas, so two children give "A, B". With no
        // children, nothing follows the subclass prefix.
        return string.Join(
            ", ", 
            CombatEffects.Select(e => e.ToString()).ToArray());
    }

    #region ICombatEffectContainer implementation
    Targetable ICombatEffectContainer.Source
    {
        get
        {
            return this.Source;
        }
    }
    public global::Model Model
    {
        get
        {
            return this.Container.Model;
        }
    }

    public EffectSet EffectSet
    {
        get
        {
            return this.Container.EffectSet;
        }
    }

    public IEnumerable<CombatEffect> CombatEffects
    {
        get
        {
            // The nested effects are found under this transform, not under the owning container.
            return ObjectUtils.GetChildren<CombatEffect>(this.transform);
        }
    }

    public CombatSourceInfo CombatSourceInfo
    {
        get
        {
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
