/*
 * Draws m_count cards of one fortune type whose category is "health" or "maxhealth". Apply resets
 * the remaining count and calls base.Apply. Each read of NextDrawCardInfo lowers the count and
 * pulls one unused matching card from the Supply or Pain deck, recording it in m_usedCards.
 * CheckRequirements reports no errors.
 */
using UnityEngine;
using System;

public class DrawHealthFortuneCardEventResult : DrawCardEventResult
{
    [SerializeField]
    private int m_count;

    [SerializeField]
    private FortuneCard.FortuneType m_fortuneType;

    /// <summary>
    /// Draws still remaining, reset from m_count on each Apply.
    /// </summary>
    private int m_cardCount;

    protected override DrawCardInfo NextDrawCardInfo
    {
        get { return GetNextDrawCardInfo(); }
    }

    protected override bool IsSet
    {
        get { return m_count > 1; }
    }

    protected override bool ShowCardsDrawing
    {
        get { return true; }
    }

    public override string LocalisedInstructionText
    {
        get 
        { 
            // A fortune type other than Supply or Pain leaves cardTypeString empty, so only the
            // health label is localised with any content.
            string cardTypeString = string.Empty;
            switch (m_fortuneType)
            {
                case FortuneCard.FortuneType.Supply:
                    cardTypeString = CardUtils.GetCardTypeString(CardType.Supply, m_count > 1);
                    break;

                case FortuneCard.FortuneType.Pain:
                    cardTypeString = CardUtils.GetCardTypeString(CardType.Pain, m_count > 1);
                    break;
            }

            string fortuneString = UIUtils.GetString("FORTUNE_CATEGORY_HEALTH") + " " + UIUtils.GetString(cardTypeString);
            return UIUtils.GetString("ENCOUNTER_INSTRUCTIONS_DRAW_FORTUNE_TYPE", m_count, fortuneString);
        }
    }

    public override void Apply()
    {
        m_cardCount = m_count;

        base.Apply();
    }

    private DrawCardInfo GetNextDrawCardInfo()
    {
        // The counter drops before the deck lookup, so a lookup that finds no card still uses up
        // one draw.
        if (m_cardCount == 0)
        {
            return null;
        }

        m_cardCount--;

        // A fortune type other than Supply or Pain leaves the container null.
        CardContainer container = null;
        switch (m_fortuneType)
        {
            case FortuneCard.FortuneType.Supply:
                container = DeckManager.Instance.SupplyDeck;
                break;

            case FortuneCard.FortuneType.Pain:
                container = DeckManager.Instance.PainDeck;
                break;
        }

        // As in the other draw results, used cards are excluded here, so the same card is not
        // returned more than once.
        DrawCardInfo drawCardInfo = CardManager.Instance.GetCardFromDeck(container, c => CheckCard(c) && !m_usedCards.Contains(c));

        if (drawCardInfo != null)
        {
            m_usedCards.Add(drawCardInfo.Card);
        }

        return drawCardInfo;
    }

    private bool CheckCard(Card a_card)
    {
        FortuneCard fortuneCard = a_card as FortuneCard;

        if (fortuneCard != null && fortuneCard.Type == m_fortuneType)
        {
            // Both "health" and "maxhealth" cards count as health fortunes.
            return (fortuneCard.Category == "health" || fortuneCard.Category == "maxhealth");
        }

        return false;
    }

    public override string CheckRequirements(Domain.Model.Data.ProfileData a_profileData, CardManager a_cardManager)
    {
        return string.Empty;
    }
}
