using UnityEngine;

/// <summary>
/// Filter will pass if a specific group has a certain number of buffers
/// on it whether they are the player, AI, or an enviromental effect
/// </summary>
public class CombatFilterBuffGroup : CombatFilter
{
    public enum CheckType
    {
        LessThanEqual,
        GreaterThanEqual
    }

    [SerializeField] private string m_group;
    [SerializeField] private CheckType m_checkType;
    [SerializeField] private int m_count;


    /// <summary>
    /// Checks for a group buffer count and filters
    /// the game logic on its type 
    /// </summary>
    protected override bool Check(
        ICombatEffectContainer a_container, Targetable a_targetable)
    {
        // The entity is dereferenced directly, so a null entity throws here rather than failing
        // the check.
        Controller com =
            a_targetable.GetComponent<Controller>();

        if (com == null)
        {
            return false;
        }

        int count = com.GetBuffGroupCount(m_group);
        // Logs on every check, so this fires for each filtered hit.
        Debug.Log("Buff Group Count - " + count);
        switch (m_checkType)
        {
                //lower than equal
            case CheckType.LessThanEqual:
                // Both bounds are inclusive. For example, an m_count of 2 passes a count of 2 in
                // either mode.
                return count <= m_count;

                //greater than equal
            case CheckType.GreaterThanEqual:
                return count >= m_count;
        }
        throw new System.NotImplementedException();
    }
}
