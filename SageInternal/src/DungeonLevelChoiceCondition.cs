using Domain.Model.Data;
using UnityEngine;

/// <summary>
/// Returns true if the player is currently at the start or end of the dungeon.
/// </summary>
public class DungeonLevelChoiceCondition : ChoiceCondition
{
    private enum DungeonProgress
    {
        First,
        Last
    }

    [SerializeField] DungeonProgress m_progress;

    protected override bool ProcessCondition()
    {
        var dungeon = DungeonManager.Instance.Dungeon;

        switch (m_progress)
        {
            case DungeonProgress.First:
                // LevelIndex is zero-based, so the last level is Count - 1. Example: with 5
                // levels, Last holds at index 4.
                return dungeon.LevelIndex == 0;
            case DungeonProgress.Last:
                return dungeon.LevelIndex == dungeon.DungeonLevels.Count - 1;
            default:
                return false;
        }
    }

    /// <summary>
    /// Editor check is always true, so a level condition never rules out a choice there.
    /// </summary>
    protected override bool EditorProcessCondition(ProfileData a_profile, CardManager a_cardManager)
    {
        return true;
    }
}
