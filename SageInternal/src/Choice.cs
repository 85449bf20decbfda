using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Choice : MonoBehaviour
{
    /// <summary>
    /// How a choice contributes to what options or rolls are presented to the player.
    /// </summary>
    [Flags]
    public enum ChoiceTag
    {
        /// <remarks>This option decides whether or not the player should make an escape attempt from combat or 
        /// instead commit to forcing it through.</remarks>
        CombatEscapeAttempt = 1 << 0,

        /// <remarks>This option describes a scenario in which combat is about to occur.</remarks>
        Combat = 1 << 1,
    }

    [Serializable]
    public class ChoiceResult
    {
        /// <summary>
        /// Number of chance cards of this result's type that SetChanceCards adds; zero or less adds
        /// none.
        /// </summary>
        public int CardCount;
        public ChanceType ChanceType;
        /// <summary>
        /// An empty ResultText with no encounter events makes a huge result count as invalid, so
        /// Result falls back to the normal one.
        /// </summary>
        public string ResultText = string.Empty;
        public List<EncounterEventResult> EncounterEventResults = new List<EncounterEventResult>();

        /// <summary>
        /// The type is fixed per field so AddChanceCards knows which card to deal; the four results
        /// each get their own type below.
        /// </summary>
        public ChoiceResult(ChanceType a_type)
        {
            ChanceType = a_type;
        }
    }

    [HideInInspector] public ChoiceTag Tag;

    /// <summary>
    /// Can be populated by the UI when it needs to look up which choice was chosen.
    /// </summary>
    [HideInInspector] public int Index;
    /// <summary>
    /// Set from outside after a chance card is drawn; Result reads it to pick the outcome.
    /// </summary>
    private ChanceType m_chanceType;
    public string ChoiceText = string.Empty;
    [SerializeField] private List<ChoiceCondition> m_conditions = new List<ChoiceCondition>();
    [SerializeField] private ChoiceResult m_success = new ChoiceResult(ChanceType.Success);
    [SerializeField] private ChoiceResult m_hugeSuccess = new ChoiceResult(ChanceType.HugeSuccess);
    [SerializeField] private ChoiceResult m_failure = new ChoiceResult(ChanceType.Failure);
    [SerializeField] private ChoiceResult m_hugeFailure = new ChoiceResult(ChanceType.HugeFailure);
    /// <summary>
    /// Filled only by SetChanceCards; empty until then, so CreateChanceCards returns no cards
    /// before that call.
    /// </summary>
    private List<ChanceCard> m_chanceCards = new List<ChanceCard>();

    #region PROPERTIES

    public List<ChoiceCondition> Conditions
    {
        get { return m_conditions; }
    }

    public ChanceType ChanceType
    {
        get { return m_chanceType; }
        set { m_chanceType = value; }
    }

    public ChoiceResult SuccessResult
    {
        get { return m_success; }
    }

    public ChoiceResult HugeSuccessResult
    {
        get { return m_hugeSuccess; }
    }

    public ChoiceResult FailureResult
    {
        get { return m_failure; }
    }

    public ChoiceResult HugeFailureResult
    {
        get { return m_hugeFailure; }
    }

    public List<ChanceCard> ChanceCards
    {
        get { return m_chanceCards; }
    }

    /// <summary>
    /// Returns a copied list of all the results for this choice.
    /// Useful for methods which only need to search the results, and don't need to worry about only having one actually passed.
    /// </summary>
    public List<EncounterEventResult> AllResults
    {
        // Order is success, huge success, failure, huge failure; a new list is built on every
        // read.
        get
        {
            var results = new List<EncounterEventResult>();

            results.AddRange(m_success.EncounterEventResults);
            results.AddRange(m_hugeSuccess.EncounterEventResults);
            results.AddRange(m_failure.EncounterEventResults);
            results.AddRange(m_hugeFailure.EncounterEventResults);

            return results;
        }
    }

    /// <summary>
    /// Gets the result associated with the ChanceType of this choice.
    /// If the Huge Success or Huge Failure versions were passed, and the results contain valid data
    /// (meaning it has custom result text or there are encounter event results) it returns those versions.
    /// Otherwise it returns the normal versions.
    /// Returns null if no results are valid (this shouldn't be the case).
    /// </summary>
    public ChoiceResult Result
    {
        get
        {
            ChoiceResult result = null;

            // A huge result with no text and no events falls back to the plain one. Any ChanceType
            // outside these four cases leaves result null.
            switch (m_chanceType)
            {
                case ChanceType.Success:
                    result = m_success;
                    break;
                case ChanceType.HugeSuccess:
                    result = IsResultValid(m_hugeSuccess) ? m_hugeSuccess : m_success;
                    break;
                case ChanceType.Failure:
                    result = m_failure;
                    break;
                case ChanceType.HugeFailure:
                    result = IsResultValid(m_hugeFailure) ? m_hugeFailure : m_failure;
                    break;
            }

            return result;
        }
    }

    public bool ConditionsMet
    {
        // Every condition must pass, so a choice with no conditions is always available.
        get
        {
            foreach (var conditions in Conditions)
            {
                if (!conditions.CheckCondition())
                {
                    return false;
                }
            }

            return true;
        }
    }
    #endregion

    /// <summary>
    /// Builds one card per entry in ChanceCards and links each back to this choice so a drawn card
    /// can report its result. The cast to ChanceCard is not checked.
    /// </summary>
    public List<Card> CreateChanceCards(CardContainer a_target)
    {
        var cards = new List<Card>();

        foreach (var chanceCard in ChanceCards)
        {
            var card = CardManager.Instance.BuildCard(chanceCard, a_target) as ChanceCard;
            card.Choice = this;

            cards.Add(card);
        }

        return cards;
    }

    /// <summary>
    /// Adds the card associated with the results ChanceType to ChanceCards
    /// the appropriate amount of times the result's CardCount specifies.
    /// </summary>
    public void SetChanceCards()
    {
        // Cleared first so repeated calls rebuild the list instead of adding to it. Example:
        // success 2, huge success 1, failure 1, huge failure 0 gives four cards.
        m_chanceCards.Clear();

        AddChanceCards(m_success);
        AddChanceCards(m_hugeSuccess);

        AddChanceCards(m_failure);
        AddChanceCards(m_hugeFailure);
    }

    /// <summary>
    /// Adds the cards associated with the result to the chance cards list.
    /// </summary>
    private void AddChanceCards(ChoiceResult a_result)
    {
        for (var i = 0; i < a_result.CardCount; i++)
        {
            ChanceCard card = null;

            switch (a_result.ChanceType)
            {
                case ChanceType.Success:
                    card = CardManager.Instance.SuccessCard;
                    break;
                case ChanceType.HugeSuccess:
                    card = CardManager.Instance.HugeSuccessCard;
                    break;
                case ChanceType.Failure:
                    card = CardManager.Instance.FailureCard;
                    break;
                case ChanceType.HugeFailure:
                    card = CardManager.Instance.HugeFailureCard;
                    break;
            }

            m_chanceCards.Add(card);
        }
    }

    private bool IsResultValid(ChoiceResult a_choiceResult)
    {
        return a_choiceResult.ResultText != string.Empty || a_choiceResult.EncounterEventResults.Count != 0;
    }

    public override string ToString()
    {
        return gameObject.name;
    }
}
