using System.Linq;
using Domain.Model.Data;
using UnityEngine;

/// <summary>
/// Returns true if there are N number of monsters in the encounter
/// </summary>
public class MonsterCountChoiceCondition : ChoiceCondition
{
    [SerializeField] int m_requiredMonsters;

    protected override bool ProcessCondition()
    {
        // At least, not exactly: a required count of 0 always passes. Subclasses of MonsterCard
        // count too.
        return DeckManager.Instance.EncounterContainer.Cards.Count(c => typeof(MonsterCard).IsAssignableFrom(c.GetType())) >= m_requiredMonsters;
    }

    protected override bool EditorProcessCondition(ProfileData a_profile, CardManager a_cardManager)
    {
        return true;
    }
}
