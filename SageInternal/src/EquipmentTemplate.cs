using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Provides effects to a piece of equipment denoting associated traits.
/// </summary>
public class EquipmentTemplate : MonoBehaviour, ICombatEffectContainer
{
    private Equipment m_owner = null;
	

    // MonoBehaviour Implementation --------------------------------------------

    protected virtual void Start()
    {
        // Equipment has 1 type template and 0 or more trait templates.

        // get the owning equipment
        m_owner = ObjectUtils.GetParent<Equipment>(transform.parent);

        // This relies on the owning Equipment having set m_controller in its own Start first;
        // otherwise Source throws.
        CombatEffect.Apply(this, new CombatTarget(Source), transform);
    }


    // ICombatEffectContainer Implementation -----------------------------------

    #region ICombatEffectContainer implementation

    public Targetable Source { get { return m_owner.Source; } }
    public Model Model { get { return m_owner.Model; } }
    public EffectSet EffectSet { get { return m_owner.EffectSet; } }
    /// <summary>
    /// Unlike Equipment, which reads its attributes child, a template reads effects from its own
    /// children.
    /// </summary>
    public IEnumerable<CombatEffect> CombatEffects { get { return ObjectUtils.GetChildren<CombatEffect>(transform); } }
    public CombatSourceInfo CombatSourceInfo { get { return null; } }
    public CombatCategory Category { get { return default(CombatCategory); } }
    public CombatStage Stage { get { return default(CombatStage); } }

    public bool IsBlockable { get { return false; } }
    public bool IsInterceptable { get { return false; } }

    #endregion // ICombatEffectContainer implementation
}
