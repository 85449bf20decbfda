/*
 * Draws a number of cards of one CardType, the number read from a player variable when Apply runs.
 * Apply stores that count in m_cardCount and calls base.Apply. Each read of NextDrawCardInfo
 * lowers it and takes one card from the type's source container that passes CheckCard.
 * GetNextDrawCardInfo and CheckCard are virtual so subclasses can replace how cards are chosen and
 * add filters.
 */
using UnityEngine;
using System;
using System.Linq;

public class DrawNCardsOfTypeEventResult : DrawCardEventResult
{
    [SerializeField]
    protected CardType m_cardType;

    /// <summary>
    /// Draws still remaining; protected so that subclasses use up the same counter.
    /// </summary>
    protected int m_cardCount;

    [SerializeField]
    protected Player.Variable m_variable = new Player.Variable();

    protected override DrawCardInfo NextDrawCardInfo
    {
        get { return GetNextDrawCardInfo(); }
    }

    protected override bool IsRandom
    {
        get { return true; }
    }

    /// <summary>
    /// IsSet reads the variable's current value, not m_cardCount.
    /// </summary>
    protected override bool IsSet
    {
        get { return Player.Instance.GetVariableValue(m_variable) > 1; }
    }

    protected override bool ShowCardsDrawing
    {
        get { return false; }
    }

    public override string LocalisedInstructionText
    {
        get 
        {
            string result = string.Empty;
            // Encounter and Equipment use the first instruction key; every other type uses the
            // second.
            switch (m_cardType)
            {
                case CardType.Encounter:
                case CardType.Equipment:
                    result = "ENCOUNTER_INSTRUCTIONS_DRAW_N_CARDS_OF_TYPE_1";
                    break;

                default:
                    result = "ENCOUNTER_INSTRUCTIONS_DRAW_N_CARDS_OF_TYPE_2";
                    break;
            }

            // The cast to int drops any fractional part, so 2.7 becomes 2.
            int x = (int)Player.Instance.GetVariableValue(m_variable);
            return UIUtils.GetString(result, x, UIUtils.GetString(CardUtils.GetCardTypeString(m_cardType, x > 1)));
        }
    }

    public override void Apply()
    {
        m_cardCount = (int)Player.Instance.GetVariableValue(m_variable);

        base.Apply();
    }

    protected virtual DrawCardInfo GetNextDrawCardInfo()
    {
        // The counter drops before the deck lookup, so a lookup that finds no card still uses up
        // one draw.
        if (m_cardCount == 0)
        {
            return null;
        }

        m_cardCount--;

        CardContainer container = GetSourceContainer(m_cardType);
        // No separate used-card test is needed here because CheckCard already excludes cards in
        // m_usedCards.
        DrawCardInfo drawCardInfo = CardManager.Instance.GetCardFromDeck(container, c => CheckCard(c));

        if (drawCardInfo != null)
        {
            m_usedCards.Add(drawCardInfo.Card);
        }

        return drawCardInfo;
    }

    protected virtual bool CheckCard(Card a_card)
    {
        bool valid = false;

        switch (m_cardType)
        {
            case CardType.Encounter:
                valid = typeof(EncounterCard).IsAssignableFrom(a_card.GetType());
                break;

            case CardType.Monster:
                valid = typeof(MonsterCard).IsAssignableFrom(a_card.GetType());
                break;

            case CardType.Equipment:
                valid = typeof(EquipmentCard).IsAssignableFrom(a_card.GetType());
                break;

            case CardType.Supply:
                // For Supply and Pain, the Card that ObjectUtils.GetParent finds above this
                // component's transform is excluded, so that card cannot draw itself.
                valid = typeof(FortuneCard).IsAssignableFrom(a_card.GetType()) && (a_card as FortuneCard).Type == FortuneCard.FortuneType.Supply && ObjectUtils.GetParent<Card>(transform) != a_card;
                break;

            case CardType.Pain:
                valid = typeof(FortuneCard).IsAssignableFrom(a_card.GetType()) && (a_card as FortuneCard).Type == FortuneCard.FortuneType.Pain && ObjectUtils.GetParent<Card>(transform) != a_card;
                break;

            case CardType.Blessing:
                valid = typeof(ModifierCard).IsAssignableFrom(a_card.GetType()) && (a_card as ModifierCard).Type == ModifierCard.ModifierType.Blessing;
                break;

            case CardType.Curse:
                valid = typeof(ModifierCard).IsAssignableFrom(a_card.GetType()) && (a_card as ModifierCard).Type == ModifierCard.ModifierType.Curse;
                break;
        }

        // Types not handled by the switch leave valid false, so no card passes.
        return (valid && !m_usedCards.Contains(a_card));
    }

    public override string CheckRequirements(Domain.Model.Data.ProfileData a_profileData, CardManager a_cardManager)
    {
        return string.Empty;
    }
}
