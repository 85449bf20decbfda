using Domain.Model.Data;
using UnityEngine;

/// <summary>
/// Returns true if player has Armour with the associate category
/// </summary>
public class ArmourChoiceCondition : ChoiceCondition
{
    [SerializeField] Armour.Category m_category;

    /// <summary>
    /// Assumes armour is equipped; InventoryData.Armour is read without a null check.
    /// </summary>
    protected override bool ProcessCondition()
    {
        return Player.Instance.InventoryData.Armour.Prefab.m_armourCategory == m_category;
    }

    /// <summary>
    /// Always true in the editor, so this condition never hides a choice there.
    /// </summary>
    protected override bool EditorProcessCondition(ProfileData a_profile, CardManager a_cardManager)
    {
        return true;
    }
}
