/*
 * Draws a variable-driven number of cards of one type, limited to the highest difficulty tiers
 * present in the source deck. Apply first finds the top m_difficultyRange distinct difficulties.
 * It then builds a card pool through CardManager with CheckCard, which needs both the base type
 * check and a valid difficulty, and finally calls the base Apply, which sets m_cardCount. Each
 * draw removes a random entry from that pool.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class DrawHardestCardsOfTypeEventResult : DrawNCardsOfTypeEventResult
{
    /// <summary>
    /// Number of distinct difficulty values, counting down from the hardest, that qualify; for
    /// example, deck difficulties {1,3,3,5} with a range of 2 give {5,3}.
    /// </summary>
    [SerializeField]
    private int m_difficultyRange = 1;

    private IEnumerable<int> m_validDifficulties;

    private List<DrawCardInfo> m_cardPool = new List<DrawCardInfo>();

    public override void Apply()
    {
        CardContainer container = GetSourceContainer(m_cardType);
        IOrderedEnumerable<int> sortedDifficulties = container.Cards.Select( c => c.Difficulty ).Distinct().OrderByDescending(d => d);
        // Set before the pool is built because CheckCard reads it; while it is null, no card
        // passes. It is a deferred LINQ query over container.Cards, evaluated again each time
        // CheckCard enumerates it.
        m_validDifficulties = sortedDifficulties.Take(Mathf.Min(sortedDifficulties.Count(), m_difficultyRange));

        m_cardPool = CardManager.Instance.GetCardsFromDeck(container, (int)Player.Instance.GetVariableValue(m_variable), CheckCard);

        base.Apply();
    }

    protected override DrawCardInfo GetNextDrawCardInfo()
    {
        // Drawing stops when the pool runs out or the requested count is used up, whichever comes
        // first.
        if (m_cardPool.Count == 0 || m_cardCount == 0)
        {
            return null;
        }

        // The integer overload of Random.Range leaves out its upper bound, so the index falls in
        // [0, Count).
        int random = UnityEngine.Random.Range(0, m_cardPool.Count);
        DrawCardInfo drawCardInfo = m_cardPool[random];
        m_cardPool.RemoveAt(random);
        if (drawCardInfo != null)
        {
            m_usedCards.Add(drawCardInfo.Card);
        }
        m_cardCount--;
        return drawCardInfo;
    }

    protected override bool CheckCard(Card a_card)
    {
        bool validDifficulty = false;
        if (m_validDifficulties != null)
        {
            validDifficulty = m_validDifficulties.Any( d => a_card.Difficulty == d);
        }

        // A card passes only if both the inherited type and used-card checks and the difficulty
        // check hold; before Apply sets m_validDifficulties, every card fails.
        return base.CheckCard(a_card) && validDifficulty;
    }

    /// <summary>
    /// Repeats the base CheckCard type tests without the used-card and parent-card exclusions, so
    /// it can run on profile card set data in CheckRequirements. Card types not listed return
    /// false.
    /// </summary>
    private bool CheckType(Card a_card, CardType a_type)
    {
        Func<Card, bool> validCheck = null;
        Type type = null;

        switch (a_type)
        {
            case CardType.Encounter:
                type = typeof(EncounterCard);
                break;

            case CardType.Monster:
                type = typeof(MonsterCard);
                break;

            case CardType.Equipment:
                type = typeof(EquipmentCard);
                break;

            case CardType.Supply:
                type = typeof(FortuneCard);
                validCheck = delegate(Card c) { return (c as FortuneCard).Type == FortuneCard.FortuneType.Supply; };
                break;

            case CardType.Pain:
                type = typeof(FortuneCard);
                validCheck = delegate(Card c) { return (c as FortuneCard).Type == FortuneCard.FortuneType.Pain; };
                break;

            case CardType.Blessing:
                type = typeof(ModifierCard);
                validCheck = delegate(Card c) { return (c as ModifierCard).Type == ModifierCard.ModifierType.Blessing; };
                break;

            case CardType.Curse:
                type = typeof(ModifierCard);
                validCheck = delegate(Card c) { return (c as ModifierCard).Type == ModifierCard.ModifierType.Curse; };
                break;

            default:
                return false;
        }

        if (validCheck == null)
        {
            validCheck = delegate(Card c) { return true; };
        }

        return type.IsAssignableFrom(a_card.GetType()) && validCheck(a_card);
    }

    public override string CheckRequirements(Domain.Model.Data.ProfileData a_profileData, CardManager a_cardManager)
    {
        string error = base.CheckRequirements(a_profileData, a_cardManager);
        // Collects the difficulty of every card in the profile card set that matches m_cardType;
        // an error is added only when none are found.
        IEnumerable<int> validDifficulties = a_cardManager.GetCardsFromCardSetData<Card>(a_profileData.CardSetData, c => CheckType(c, m_cardType)).Select( c => c.Difficulty );
        IOrderedEnumerable<int> sortedDifficulties = validDifficulties.OrderByDescending(d => d);
        IEnumerable<int> difficulties = sortedDifficulties.Take(Mathf.Max(sortedDifficulties.Count(), m_difficultyRange));

        if (difficulties == null || difficulties.Count() <= 0)
        {
            error = error + "No valid difficulties found for CardType " + m_cardType.ToString();
        }

        return error;
    }
}
