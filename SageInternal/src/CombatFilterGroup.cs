/*
 * Base for composite filters. In Start it gathers the CombatFilter children of its transform into
 * an array, which subclasses read through Filters.
 */
using UnityEngine;
using System.Linq;

public abstract class CombatFilterGroup : CombatFilter
{
    private CombatFilter[] m_filters;

    #region Properities

    protected CombatFilter[] Filters
    {
        get
        {
            return m_filters;
        }
    }

    #endregion

    #region MonoBehaviour functions

    private void Start()
    {
        m_filters = transform.GetChildren<CombatFilter>().ToArray();
    }

    #endregion
}
