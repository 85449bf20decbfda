/*
 * A node in the voice tree that gates its own clip and its child groups behind an AND condition.
 * Evaluate stops when the condition is null or fails. Otherwise it evaluates its clip first and
 * then each child group in order, so earlier clips get the first chance to play and later ones may
 * only queue. LoadFromProfile walks the same tree without checking conditions.
 */
using UnityEngine;

using System.Linq;

public class VoiceGroup : MonoBehaviour, IConditionOwner
{
    [SerializeField]
    private ConditionAND m_condition;

    #region Interface: IConditionOwner
    public ConditionAND Condition { get { return m_condition; } set { m_condition = value; } }
    #endregion

    //----

    private VoiceGroup[] m_groups;

    //----

    private VoiceClip m_clip;

    //-------

    private void Awake()
    {
        m_groups = ObjectUtils.GetChildren<VoiceGroup>(transform).ToArray();

        m_clip = ObjectUtils.GetChild<VoiceClip>(transform);

        if((m_groups.Length == 0) && (m_clip == null))
        {
            Debug.LogError(name + " - no group/s or clip provided", this);
        }
    }

    //-------

    public void Evaluate()
    {
        if((m_condition == null) || (!m_condition.DoCheck()))
        {
            return;
        }

        if(m_clip != null)
        {
            m_clip.Evaluate();
        }

        for(int i = 0; i < m_groups.Length; ++i)
        {
            VoiceGroup group = m_groups[i];
            group.Evaluate();
        }
    }

    public void LoadFromProfile()
    {
        if(m_clip != null)
        {
            m_clip.LoadFromProfile();
        }

        for(int i = 0; i < m_groups.Length; ++i)
        {
            VoiceGroup group = m_groups[i];
            group.LoadFromProfile();
        }
    }

}
