/*
 * Passes when the container's Category shares at least one flag with m_categories. With no
 * container it fails whatever the entity is.
 */
using UnityEngine;

public class CombatFilterCategory : CombatFilter
{
    [SerializeField] 
    [HideInInspector] 
    private CombatCategory m_categories;

    #region Properties

    public CombatCategory Categories
    {
        get { return m_categories; }
        set { m_categories = value; }
    }

    #endregion

    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        return a_container != null ? (a_container.Category & m_categories) != CombatCategory.None : false;
    }
}
