using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Used to discard equipment. Discarded cards are returned after encounter is complete.
/// </summary>
public class ReplaceItemEventResult : EncounterEventResult
{
    /// <summary>
    /// Cards moved to the offscreen hand during the encounter; they go back to the player's
    /// equipment hand when the encounter completes.
    /// </summary>
    private List<Card> m_oldCards = new List<Card>();
    /// <summary>
    /// Cards built from the configured prefabs; they are sent to their discard deck when the
    /// encounter completes.
    /// </summary>
    private List<Card> m_replacementCards = new List<Card>();
    [SerializeField] private EquipmentCard m_weaponCard;
    [SerializeField] private EquipmentCard m_shieldCard;
    [SerializeField] private EquipmentCard m_armourCard;
    [SerializeField] private EquipmentCard m_helmCard;
    [SerializeField] private EquipmentCard m_glovesCard;
    [SerializeField] private EquipmentCard m_artifactCard;

    /// <summary>
    /// Apply result. Replace starting equipment item(s) with the selected new equipment item.
    /// </summary>
    public override void Apply()
    {
        // The replacement sequence has to wait for player input, so it runs as a coroutine and
        // base.Apply is only called once every slot has been handled.
        StartCoroutine(DoReplace());
    }

    /// <summary>
    /// Do a replacement for each equipment type
    /// </summary>
    private IEnumerator DoReplace()
    {
        //When encounter is complete return discarded cards
        Encounter.OnEncounterComplete += OnEncounterComplete;

        //for each of the equipment types - 
        // - if a prefab is specified - replace it.
        // - add new card to zoom container
        // - wait for player to activate or cancel the card.
        if (m_weaponCard != null)
        {
            // The current item in this slot is moved offscreen before the offered card is zoomed,
            // so the player never holds two items of the same type.
            HideCard(Equipment.EquipmentType.Weapon);
            AddCard(m_weaponCard);
        }
        //wait for player to activate or cancel
        yield return StartCoroutine(DeckManager.Instance.WaitForZoomChoices());

        // Each slot waits on the zoom choices even when no card was offered for it, so the slots
        // are always handled in the same order: weapon, shield, armour, helm, gloves, artifact.
        if (m_shieldCard != null)
        {
            HideCard(Equipment.EquipmentType.Shield);
            AddCard(m_shieldCard);
        }
        yield return StartCoroutine(DeckManager.Instance.WaitForZoomChoices());

        if (m_armourCard != null)
        {
            HideCard(Equipment.EquipmentType.Armour);
            AddCard(m_armourCard);
        }
        yield return StartCoroutine(DeckManager.Instance.WaitForZoomChoices());

        if (m_helmCard != null)
        {
            HideCard(Equipment.EquipmentType.Helm);
            AddCard(m_helmCard);
        }
        yield return StartCoroutine(DeckManager.Instance.WaitForZoomChoices());

        if (m_glovesCard != null)
        {
            HideCard(Equipment.EquipmentType.Gloves);
            AddCard(m_glovesCard);
        }
        yield return StartCoroutine(DeckManager.Instance.WaitForZoomChoices());

        if (m_artifactCard != null)
        {
            HideCard(Equipment.EquipmentType.Artifact);
            AddCard(m_artifactCard);
        }
        yield return StartCoroutine(DeckManager.Instance.WaitForZoomChoices());

        //complete encounter event
        base.Apply();
    }

    /// <summary>
    /// Add card to zoom container from deck
    /// </summary>
    private void AddCard(Card a_cardPrefab)
    {
        //spawn card
        var card = CardManager.Instance.BuildCard(a_cardPrefab, DeckManager.Instance.EquipmentDeck);

        //add to zoom container
        DeckManager.Instance.ZoomContainer.ZoomCard(card, card.Container, OnUnzoom);

        //store in list of replacements
        m_replacementCards.Add(card);
    }

    /// <summary>
    /// Hide a card by sending it to a hidden card container
    /// </summary>
    private void HideCard(Equipment.EquipmentType a_type)
    {
        var card = DeckManager.Instance.PlayerEquipmentHand.GetCard(a_type);
        // An empty slot in the equipment hand is skipped, so nothing gets recorded for it to
        // return later.
        if (card != null)
        {
            CardManager.Instance.DealCard(card.Container, DeckManager.Instance.OffscreenHandContainer, card);
            m_oldCards.Add(card);
        }
    }

    /// <summary>
    /// Activate replacement card.
    /// </summary>
    private void OnUnzoom(Card a_card)
    {
        // The card is activated on unzoom whether the player accepted or cancelled it.
        a_card.Activate();
    }

    /// <summary>
    /// Return replacement cards to their appropriate equipment deck - and return discarded equipment
    /// </summary>
    private void OnEncounterComplete(Encounter a_encounter)
    {
        //Return each of your replacement cards to their appropriate card type
        foreach (var card in m_replacementCards)
        {
            // Replacements go to the discard deck for their type, not back to the equipment deck
            // they were built from.
            CardManager.Instance.DealCard(card.Container, DeckManager.Instance.GetDiscardDeck(card), card);
        }

        //return old cards
        foreach (var card in m_oldCards)
        {
            // The lent gear is dealt back only after the replacements have left the hand.
            CardManager.Instance.DealCard(card.Container, DeckManager.Instance.PlayerEquipmentHand, card);
        }

        m_replacementCards.Clear();
        m_oldCards.Clear();

        // The handler unsubscribes itself, so it runs once even though the event is static and
        // shared by every encounter.
        Encounter.OnEncounterComplete -= OnEncounterComplete;
    }

    /// <summary>
    /// Check Requirements
    /// </summary>
    public override string CheckRequirements(Domain.Model.Data.ProfileData a_profileData
        , CardManager a_cardManager)
    {
        // An empty string means the requirements are met; each failure adds its own line.
        string result = string.Empty;

        // Ensure at least 1 equipment type is being replaced
        if (m_weaponCard == null && m_shieldCard == null && m_armourCard == null
            && m_helmCard == null && m_glovesCard == null && m_artifactCard == null)
        {
            result += "No replacement cards specified.";
        }
        else
        {
            // Weapon 
            if (m_weaponCard != null && m_weaponCard.EquipmentType != typeof(Weapon))
            {
                result += "Replacement weapon card isn't actually a weapon card. \n";
            }

            // Shield 
            if (m_shieldCard != null && m_shieldCard.EquipmentType != typeof(Shield))
            {
                result += "Replacement shield card isn't actually an shield card. \n";
            }

            // Armour 
            if (m_armourCard != null
                && m_armourCard.EquipmentType != typeof(Armour))
            {
                result += "Replacement armour card isn't actually a armour card. \n";
            }

            // Helm 
            if (m_helmCard != null && m_helmCard.EquipmentType != typeof(Helm))
            {
                result += "Replacement helm card isn't actually a helm card. \n";
            }

            // Gloves 
            if (m_glovesCard != null
                && m_glovesCard.EquipmentType != typeof(Gloves))
            {
                result += "Replacement gloves card isn't actually a gloves card. \n";
            }

            //Artifact
            if (m_artifactCard != null
                && m_artifactCard.EquipmentType != typeof(Artifact))
            {
                result += "Replacement artifact card isn't actually an artifact card. \n";
            }
        }
        return result;
    }
}
