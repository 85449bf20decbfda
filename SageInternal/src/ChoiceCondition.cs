/*
 * Base for tests that decide whether a choice may be selected. Subclasses supply a runtime check
 * and an editor check, and both public wrappers invert the result when Not is set.
 */
using Domain.Model.Data;
using UnityEngine;

/// <summary>
/// ChoiceConditions are used on choices to determine if they are available to select or not
/// </summary>
public abstract class ChoiceCondition : MonoBehaviour
{
    public bool Not;
    public bool Hide;

    protected abstract bool ProcessCondition();

    protected abstract bool EditorProcessCondition(ProfileData a_profile, CardManager a_cardManager);

    public bool CheckCondition()
    {
        if (Not)
        {
            return !ProcessCondition();
        }

        return ProcessCondition();
    }

    public override string ToString()
    {
        // Strips the suffix from the type name for display, so TokenChoiceCondition shows as
        // Token.
        return GetType().ToString().Replace("ChoiceCondition", string.Empty);
    }

    public bool EditorCheckCondition(ProfileData a_profile, CardManager a_cardManager)
    {
        if (Not)
        {
            return !EditorProcessCondition(a_profile, a_cardManager);
        }

        return EditorProcessCondition(a_profile, a_cardManager);
    }
}
