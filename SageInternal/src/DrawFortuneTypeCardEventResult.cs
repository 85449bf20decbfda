/*
 * Draws fortune cards that match configured descriptors, each naming a fortune type and an
 * optional category filter. Apply loads every descriptor into a queue and then calls the base
 * Apply. Each read of NextDrawCardInfo dequeues one descriptor and pulls a matching, not yet used
 * card from the Supply or Pain deck, so one card is sought per descriptor in serialized order. The
 * instruction text builds one localised line per fortune type present, Pain before Supply, and
 * CheckRequirements validates each descriptor against the profile's card set data.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
 
public class DrawFortuneTypeCardEventResult : DrawCardEventResult
{
    /// <summary>
    /// Serializable so it can be edited as an array element; an empty FortuneCategories list lets
    /// the descriptor accept any category of its fortune type.
    /// </summary>
    [System.Serializable]
    public class FortuneCardDescriptor
    {
        public FortuneCard.FortuneType FortuneType;
        public List<string> FortuneCategories = new List<string>();
    }

    [SerializeField]
    private FortuneCardDescriptor[] m_fortuneCards;

    /// <summary>
    /// Filled in Apply from m_fortuneCards and drained by one entry per draw; once it is empty,
    /// draws return null.
    /// </summary>
    private Queue<FortuneCardDescriptor> m_fortuneCardQueue = new Queue<FortuneCardDescriptor>();

    protected override DrawCardInfo NextDrawCardInfo
    {
        get { return GetNextDrawCardInfo(); }
    }

    protected override bool IsSet
    {
        // More than one descriptor means the result is reported as a set of draws.
        get { return m_fortuneCards.Length > 1; }
    }

    protected override bool ShowCardsDrawing
    {
        get 
        {
            // Drawing is shown only when all descriptors share one fortune type and exactly one
            // category is listed across all of them. Duplicates are not removed here: two Supply
            // descriptors, one with ["gold"] and one with none, count 1 and return true, while two
            // descriptors each with ["gold"] count 2 and return false.
            int uniqueTypeCount = m_fortuneCards.Select( f => f.FortuneType ).Distinct().Count();
            if (uniqueTypeCount == 1)
            {
                List<string> categories = new List<string>();
                foreach (FortuneCardDescriptor descriptor in m_fortuneCards)
                {
                    foreach (string category in descriptor.FortuneCategories)
                    {
                        categories.Add(category);
                    }
                }

                if (categories.Count == 1)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public override string LocalisedInstructionText
    {
        get
        {
            // The Pain line comes first. A newline is put in front of the Supply line only when
            // the Pain line is non-empty, so a Supply-only result has no leading break. A
            // Pain-only result ends in a newline.
            string thisResult = GetInstructionString(FortuneCard.FortuneType.Pain, CardType.Pain);
            string nextResult = GetInstructionString(FortuneCard.FortuneType.Supply, CardType.Supply);

            if (!string.IsNullOrEmpty(thisResult))
            {
                nextResult = "\n" + nextResult;
            }

            return thisResult + nextResult;
        }
    }

    public override void Apply()
    {
        // Descriptors are queued before base.Apply so that draws made from it find them in
        // serialized order.
        foreach (FortuneCardDescriptor descriptor in m_fortuneCards)
        {
            m_fortuneCardQueue.Enqueue(descriptor);
        }

        base.Apply();
    }

    private DrawCardInfo GetNextDrawCardInfo()
    {
        DrawCardInfo drawCardInfo = null;

        // With the queue empty, drawCardInfo stays null and nothing is added to m_usedCards.
        if (m_fortuneCardQueue.Count > 0)
        {
            FortuneCardDescriptor descriptor = m_fortuneCardQueue.Dequeue();

            // The predicate needs a FortuneCard of the descriptor's type whose category passes the
            // filter. It also excludes cards already in m_usedCards, so two descriptors in one
            // result do not return the same card.
            drawCardInfo = CardManager.Instance.GetCardFromDeck(GetSourceContainer(descriptor), delegate(Card c) 
                { 
                    return typeof(FortuneCard).IsAssignableFrom(c.GetType()) && CheckFortuneType(descriptor, c as FortuneCard) && CheckFortuneCategory(descriptor, c as FortuneCard) && !m_usedCards.Contains(c);  
                });
        }

        if (drawCardInfo != null)
        {
            // Recording the drawn card makes later descriptors skip it.
            m_usedCards.Add(drawCardInfo.Card);
        }

        return drawCardInfo;
    }

    private bool CheckFortuneType(FortuneCardDescriptor a_type, FortuneCard a_fortuneCard)
    {
        return a_fortuneCard.Type == a_type.FortuneType;
    }

    private bool CheckFortuneCategory(FortuneCardDescriptor a_type, FortuneCard a_fortuneCard)
    {
        // A descriptor with no categories accepts any category.
        if (a_type.FortuneCategories.Count == 0)
        {
            return true;
        }

        return a_type.FortuneCategories.Contains(a_fortuneCard.Category);
    }

    private string GetInstructionString(FortuneCard.FortuneType a_fortuneType, CardType a_cardType)
    {
        // Merges every descriptor of this type into one phrase. Categories are de-duplicated; if
        // exactly one remains, the phrase names it, and otherwise it names only the card type.
        // Plural is used when more than one descriptor matches. Example: two Pain descriptors both
        // holding ["curse"] give the localised curse label plus the plural Pain type, formatted
        // with count 2.
        IEnumerable<FortuneCardDescriptor> descriptors = m_fortuneCards.Where( f => f.FortuneType == a_fortuneType);
        if (descriptors.Count() > 0)
        {
            string fortuneString = string.Empty;

            List<string> categories = new List<string>();
            foreach (FortuneCardDescriptor descriptor in descriptors)
            {
               foreach (string category in descriptor.FortuneCategories)
               {
                   categories.Add(category);
               }
            }

            categories = categories.Distinct().ToList();

            if (categories.Count() == 1)
            {
                string category = categories.ElementAt(0);

                fortuneString = GetFortuneStringFromCategory(category, a_cardType, (descriptors.Count() > 1));
            }
            else
            {
                fortuneString = UIUtils.GetString(CardUtils.GetCardTypeString(a_cardType, (descriptors.Count() > 1)));
            }

            return UIUtils.GetString("ENCOUNTER_INSTRUCTIONS_DRAW_FORTUNE_TYPE", descriptors.Count(), fortuneString);
        }

        // no descriptors found
        return string.Empty;
    }


    /// <summary>
    /// Maps a raw category value to a localisation key. An unrecognised category returns an empty
    /// string, which leaves the instruction with no fortune phrase.
    /// </summary>
    private string GetFortuneStringFromCategory(string a_category, CardType a_cardType, bool a_plural)
    {
        string categoryString = string.Empty;

        if (a_category == "health")
        {
            categoryString = "FORTUNE_CATEGORY_HEALTH";
        }
        else if (a_category == "maxhealth")
        {
            categoryString = "FORTUNE_CATEGORY_MAXHEALTH";
        }
        else if (a_category == "gold")
        {
            categoryString = "FORTUNE_CATEGORY_GOLD";
        }
        else if (a_category == "food")
        {
            categoryString = "FORTUNE_CATEGORY_FOOD";
        }
        else if (a_category == "equipment")
        {
            categoryString = "FORTUNE_CATEGORY_EQUIPMENT";
        }
        else if (a_category == "blessing")
        {
            categoryString = "FORTUNE_CATEGORY_BLESSING";
        }
        else if (a_category == "curse")
        {
            categoryString = "FORTUNE_CATEGORY_CURSE";
        }
        else if (a_category == "peek")
        {
            categoryString = "FORTUNE_CATEGORY_PEEK";
        }
        else if (a_category == "fortune")
        {
            categoryString = "FORTUNE_CATEGORY_FORTUNE";
        }

        if (!string.IsNullOrEmpty(categoryString))
        {
            categoryString = UIUtils.GetString(categoryString);
            categoryString += " " + UIUtils.GetString(CardUtils.GetCardTypeString(a_cardType, a_plural));
        }

        return categoryString;
    }

    /// <summary>
    /// Only Supply and Pain have a deck here; any other fortune type gives a null container.
    /// </summary>
    private CardContainer GetSourceContainer(FortuneCardDescriptor a_type)
    {
        switch (a_type.FortuneType)
        {
            case FortuneCard.FortuneType.Supply:
                return DeckManager.Instance.SupplyDeck;

            case FortuneCard.FortuneType.Pain:
                return DeckManager.Instance.PainDeck;
        }

        return null;
    }

    /// <summary>
    /// Errors from every descriptor are joined into one string, and an empty result means the
    /// requirements are met. Each descriptor needs at least one FortuneCard in the profile card set
    /// that matches its type and categories. Category names are appended with no separator between
    /// them.
    /// </summary>
    public override string CheckRequirements(Domain.Model.Data.ProfileData a_profileData, CardManager a_cardManager)
    {
        string error = string.Empty;
        foreach (FortuneCardDescriptor descriptor in m_fortuneCards)
        {
            if (descriptor == null)
            {
                error = error + "No fortune card type specified";
            }
            else
            {
                List<FortuneCard> fortuneCards = a_cardManager.GetCardsFromCardSetData<FortuneCard>(a_profileData.CardSetData);
                if (!fortuneCards.Any(c => CheckFortuneType(descriptor, c) && CheckFortuneCategory(descriptor, c)))
                {
                    error = error + "Can't find any fortune cards in deck with type " + descriptor.FortuneType.ToString() + " and categories:";
                    descriptor.FortuneCategories.ForEach(c => error = error + c);
                }
            }
        }

        return error;
    }
}
