/*
 * Holds the scene's portal points and finds the free ones within a distance band around a
 * position, with a static instance for access and a Summoning count other code can read and set.
 */
using System.Collections.Generic;
using UnityEngine;

public class PortalManager : MonoBehaviour
{
    #region Inspector fields

    [SerializeField]
    private Transform[] m_portalTransforms;

    #endregion

    #region Private fields

    private static PortalManager m_instance;

    private int m_summoning;

    private List<Transform> m_transformsQuery = new List<Transform>();

    #endregion

    #region Properties

    public static PortalManager Instance { get { return m_instance; } }

    public int Summoning
    {
        get { return m_summoning; }
        set { m_summoning = value; }
    }

    #endregion

    #region MonoBehaviour 

    private void Awake()
    {
        m_instance = this;
    }

    private void OnDestroy()
    {
        m_instance = null;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// A point counts as free when it has no children. Distance is measured on the horizontal plane
    /// only, and a point is kept only when strictly inside the band: from (0,5,0) to a point at
    /// (3,0,4) the distance is 5, kept for range (2,10) but not for (5,10). The same list is
    /// cleared and returned on every call, so copy it to keep results.
    /// </summary>
    public List<Transform> GetPortalTransformsInRange(Vector3 a_origin, Vector2 a_range)
    {
        m_transformsQuery.Clear();
        for (int i = 0; i < m_portalTransforms.Length; i++)
        {
            Transform portalTransform = m_portalTransforms[i];
            if (portalTransform.childCount == 0)
            {
                Vector3 diff = a_origin - portalTransform.position;
                diff.y = 0f;
                float dist = diff.magnitude;
                if (dist > a_range.x && dist < a_range.y)
                {
                    m_transformsQuery.Add(portalTransform);
                }
            }
        }
        return m_transformsQuery;
    }

    #endregion
}
