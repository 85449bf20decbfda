/*
 * Passes when the relationship of the container's source toward the entity shares any flag with
 * the configured set. A null entity fails.
 */
using UnityEngine;

public class CombatFilterRelationship : CombatFilter
{
    [HideInInspector] [SerializeField] private RelationshipType m_relationships;

    #region Properties

    public RelationshipType Relationships
    {
        get
        {
            return this.m_relationships;
        }
        set
        {
            this.m_relationships = value;
        }
    }

    #endregion

    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        if ( a_targetable == null )
        {
            return false;
        }

        // The container must be non-null at this point, because its Source is read directly.
        RelationshipType relationship = a_container.Source.GetRelationship(a_targetable);

        return (relationship & m_relationships) != RelationshipType.None;
    }
}
