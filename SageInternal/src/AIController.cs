/*
 * Holds the per-unit AI settings, target and destination for an AI-driven Controller, and keeps
 * AIManager's combatant registry in step with the current target. Assigning Target adds or removes
 * this controller as a combatant of the current target. So does changing DisablePoliteCombat in a
 * way that flips effective polite combat. DefaultProxy returns the most recently added override
 * and falls back to the serialized proxy when there is none. The reanimate delegates are only
 * stored here, for other code to invoke.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class AIController : Controller
{
	public int ForceUnblockable;

    #region Fields

    [SerializeField]
    private AIMode m_mode;

    [SerializeField]
	private int m_power;

	[SerializeField]
	private float m_aiScale = 1.0f;

	[SerializeField]
	private float m_sightRange = 15.0f;

	[SerializeField]
	private float m_sightRangeHysteresis = 5.0f;

	[SerializeField]
	private bool m_politeCombat = true;

	[SerializeField]
	private CombatProxy m_defaultProxy;

	[SerializeField]
	private float m_gloryCameraDurationOverride;

	[SerializeField]
	private CombatSourceInfo m_combatSourcePrimary;

	[SerializeField]
	private CombatSourceInfo m_combatSourceSecondary;

	[SerializeField]
	private CombatSourceInfo m_combatSourceTertiary;
	
	private Targetable m_target;
    private Transform m_destination;
    /// <summary>
    /// Used as a stack: DefaultProxy reads the last entry, and Remove drops only the first matching
    /// entry, so a proxy added twice needs two removals.
    /// </summary>
    private List<CombatProxy> m_defaultProxyOverrides = new List<CombatProxy>();

    /// <summary>
    /// When this is non-zero, target will not be added to combatant list.
    /// </summary>
    private int m_disablePoliteCombat;

	private bool m_canAttackTarget;

    /// <summary>
    /// The value is passed by ref so a handler adjusts the chance in place instead of returning it;
    /// the delay delegate below works the same way.
    /// </summary>
    public delegate void ModifyReanimateChanceDelegate(
        ICombatEffectContainer a_container, 
        Targetable a_target, 
        ref float a_chance);

    public delegate void ModifyReanimateDelayDelegate(
        ICombatEffectContainer a_container,
        Targetable a_target,
        ref float a_delay);

    private ModifyReanimateChanceDelegate m_modifyReanimateChance;
    private ModifyReanimateDelayDelegate m_modifyReanimateDelay;
    public ModifyReanimateChanceDelegate ModifyReanimateChance
    {
        get { return m_modifyReanimateChance; }
        set { m_modifyReanimateChance = value; }
    }
    public ModifyReanimateDelayDelegate ModifyReanimateDelay
    {
        get { return m_modifyReanimateDelay; }
        set { m_modifyReanimateDelay = value; }
    }
    #endregion

    #region Properties

    public AIMode Mode
	{
		get { return m_mode; }
		set { m_mode = value; }
	}

	public int Power
	{
		get { return m_power; }
	}

	public float AIScale
	{
		get { return m_aiScale; }
	}

	public float SightRange
	{
		get { return m_sightRange; }
	}

	public float SightRangeHysteresis
	{
		get { return m_sightRangeHysteresis; }
	}

	public float? GloryCameraDurationOverride
	{
		// A stored value of zero or below means no override, so 0 yields null and 1.5 yields 1.5.
		get { return m_gloryCameraDurationOverride > 0.0f ? (float?)m_gloryCameraDurationOverride : null; }
	}

	public CombatProxy DefaultProxy
	{
		get 
		{
			if(m_defaultProxyOverrides.Count > 0)
			{
				return m_defaultProxyOverrides.Last ();
			}
			return m_defaultProxy; 
		}
	}

    public Targetable Target
	{ 
		get { return m_target; }
		set 
		{
			// Assigning the current target again is skipped, so it is never registered twice. The
			// old target is unregistered before the swap and the new one registered after, each
			// only while polite combat is in effect.
			if (m_target != value)
			{
				if (PoliteCombat && m_target != null)
				{
					AIManager.Instance.RemoveCombatant(m_target, this);
				}

				m_target = value;

				if (PoliteCombat && m_target != null)
				{
					AIManager.Instance.AddCombatant(m_target, this);
				}
			}
		} 
	}

	public Transform Destination
	{
		get { return m_destination; }
		set { m_destination = value; }
	} 
	
	public bool CanAttackTarget 
	{ 
		get { return m_canAttackTarget; }
		set { m_canAttackTarget = value; }
	}

	public bool PoliteCombat
	{
		// Polite only when the serialized flag is set and the disable count is zero.
		get { return m_politeCombat && m_disablePoliteCombat == 0; }
	}

    public int DisablePoliteCombat
    {
        get { return m_disablePoliteCombat; }
        set 
        {
            // Registration changes only when effective politeness flips. With the flag set, going
            // from 0 to 1 removes the combatant, 1 to 2 does nothing, and 1 back to 0 adds it
            // again.
            bool oldPolite = PoliteCombat;
            m_disablePoliteCombat = value;

            if (m_target != null && PoliteCombat != oldPolite)
            {
                if (oldPolite)
                {
                    AIManager.Instance.RemoveCombatant(m_target, this);
                }
                else
                {
                    AIManager.Instance.AddCombatant(m_target, this);
                }
            }
        }
    }

	public override CombatSourceInfo GetCombatSourceInfo(CombatSource a_combatSource)
	{
		switch (a_combatSource)
		{
			case CombatSource.Primary:
				return m_combatSourcePrimary;
			case CombatSource.Secondary:
				return m_combatSourceSecondary;
			case CombatSource.Tertiary:
				return m_combatSourceTertiary;
			default:
				throw new System.NotSupportedException();
		}
	}

	public void AddDefaultProxyOverride(CombatProxy a_proxy)
	{
		m_defaultProxyOverrides.Add(a_proxy);
	}

	public void RemoveDefaultProxyOverride(CombatProxy a_proxy)
	{
		m_defaultProxyOverrides.Remove(a_proxy);
	} 

	#endregion
}
