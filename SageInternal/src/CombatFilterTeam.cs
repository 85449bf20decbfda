/*
 * Passes when the entity's Team shares any flag with the configured teams. A null entity fails,
 * and the container is ignored.
 */
using UnityEngine;

public class CombatFilterTeam : CombatFilter
{
    [SerializeField] 
    [HideInInspector] 
    private TeamType m_teams;

    #region Properties

    public TeamType Teams
    {
        get { return m_teams; }
        set { m_teams = value; }
    }

    #endregion

    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        if (a_targetable == null)
        {
            return false;
        }

        return (a_targetable.Team & m_teams) != TeamType.None;
    }
}
