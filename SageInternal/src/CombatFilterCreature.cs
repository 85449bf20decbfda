/*
 * Passes when the entity's Controller creature type shares any flag with the configured set. A
 * null entity or a missing Controller fails. An empty configured set matches nothing, because the
 * result must differ from None.
 */
using UnityEngine;

public class CombatFilterCreature : CombatFilter
{
    [SerializeField] 
    [HideInInspector] 
    private CreatureType m_creatures;

    #region Properties

    public CreatureType Creatures
    {
        get { return m_creatures; }
        set { m_creatures = value; }
    }

    #endregion

    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        if (a_targetable == null)
        {
            return false;
        }

        Controller controller = a_targetable.GetComponent<Controller>();

        if (controller == null)
        {
            return false;
        }

        return (controller.CreatureType & m_creatures) != CreatureType.None;
    }
}
