/*
 * Passes when the container's Stage shares at least one flag with m_stages. A null container
 * fails, and the entity is not consulted.
 */
using UnityEngine;

public class CombatFilterStage : CombatFilter
{
    [SerializeField] 
    [HideInInspector] 
    private CombatStage m_stages;

    #region Properties

    public CombatStage Stages
    {
        get { return m_stages; }
        set { m_stages = value; }
    }

    #endregion

    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        return a_container != null ? (a_container.Stage & m_stages) != CombatStage.None : false;
    }
}
