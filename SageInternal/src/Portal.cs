/*
 * Shows a portal model with start and stop effects. Awake builds the model under the portal, Start
 * triggers "start", and Stop triggers "stop" and marks the portal as expiring. Update then
 * destroys the GameObject once none of its effects or audio is still alive.
 */
using UnityEngine;

public class Portal : MonoBehaviour
{
    #region Inspector fields

    [SerializeField]
    private Model m_modelPrefab;

    [SerializeField]
    private EffectSet m_effectSet;

    #endregion

    #region Private fields

    private Model m_model;

    private bool m_isExpiring;

    #endregion

    #region Unity handlers

    private void Awake()
    {
        m_model = Model.Create(m_modelPrefab, transform);
    }

    private void Start()
    {
        if (m_effectSet != null)
        {
            m_effectSet.Init();
            m_effectSet.Trigger("start", m_model);
        }
    }

    private void Update()
    {
        if (m_isExpiring && !EffectUtils.IsAlive<Portal>(this) && !EffectUtils.IsAudioAlive<Portal>(this))
        {
            ObjectUtils.Destroy(gameObject);
        }
    }

    #endregion

    #region Public methods

    public void Stop()
    {
        m_isExpiring = true;
        if (m_effectSet != null)
        {
            m_effectSet.Trigger("stop", m_model);
        }
    }

    #endregion
}
