/*
 * On every map focus, collects the top cards of unlocked slots whose encounters aren't complete
 * and, if there are any, adds them to the encounter with OnAddToEncounter as the set handler. That
 * handler stores the modifier data, shows the incoming cards as a choice and waits for it to
 * settle. The choice's continue action then uses the stored data to deal each card back to its
 * source container and end the choice.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OraclesDiademMetaModifier : MetaModifier
{
    private EncounterContainer.ModifierData[] m_currentModifierData;

    private List<EncounterContainer.OnAddSetToEncounterHandler> m_setModifiers = new List<EncounterContainer.OnAddSetToEncounterHandler>();

    private void Awake()
    {
        m_setModifiers.Add(OnAddToEncounter);
    }

    public override void Apply()
    {
        Map.Instance.OnMapFocus.Add(OnMapFocus);
    }

    public override void Revert()
    {
        Map.Instance.OnMapFocus.Remove(OnMapFocus);
    }

    private IEnumerator OnMapFocus()
    {
        List<Card> set = new List<Card>();

        List<MapLayoutSlot> slots = Map.Instance.MapLayout.Slots;
        foreach (MapLayoutSlot slot in slots)
        {
            // Top cards are read as encounter cards. A slot counts only when it has a card, is
            // unlocked and its encounter isn't complete.
            if (slot.TopCard != null && slot.IsUnlocked && !(slot.TopCard as EncounterCard).Complete)
            {
                set.Add(slot.TopCard);
            }
        }

        if (set.Count > 0)
        {
            OnTrigger();

            // The inner coroutine is stepped by hand and each yielded value is passed up, so the
            // map focus caller waits until the whole add has finished.
            IEnumerator coroutine = DeckManager.Instance.EncounterContainer.AddToEncounter(set, true, m_setModifiers);
            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
        }
    }

    private IEnumerator OnAddToEncounter(EncounterContainer.ModifierData[] a_modifierData)
    {
        m_currentModifierData = a_modifierData;

        CardChoiceContainer cardChoiceContainer = DeckManager.Instance.CardChoiceContainer;

        List<Card> choiceCards = a_modifierData.Select(d => d.inCard).ToList();
        // The source container comes from the first entry, so the array must hold at least one.
        CardChoiceContainer.CardChoiceData choiceData = new CardChoiceContainer.CardChoiceData
        {
            sourceContainer = a_modifierData[0].sourceContainer,
            cards = choiceCards,
            continueAction = OnCardChoiceContinue
        };

        yield return StartCoroutine(cardChoiceContainer.SetupChoice(choiceData, true));
        yield return StartCoroutine(DeckManager.Instance.WaitForZoomChoices());
        yield return StartCoroutine(choiceData.sourceContainer.WaitForCardTransitions());
    }

    private void OnCardChoiceContinue(Card a_card)
    {
        for (int i = 0; i < m_currentModifierData.Length; i++)
        {
            EncounterContainer.ModifierData modifierData = m_currentModifierData[i];

            if (modifierData.outEncounterEntry != null && modifierData.outEncounterEntry.card == null)
            {
                modifierData.outEncounterEntry = null;
            }

            CardManager.Instance.DealCard(modifierData.inCard.Container, modifierData.sourceContainer, modifierData.inCard);
        }

        DeckManager.Instance.CardChoiceContainer.EndChoice();
    }
}
