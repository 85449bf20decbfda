/*
 * Manages the court cabinet, which holds special encounter cards and the upgrade cards that unlock
 * as court cards are collected. On start, Init fills any empty cabinet slot with a card built from
 * its prefab. It places these without animation, except that the very first court card goes to the
 * dealer deck when the profile holds none. Later calls to AddCourtCard and AddUpgradeCard move
 * cards into their cabinets and record them in the profile. The court card prefab array and the
 * cabinet container array are read by the same index, so they must stay the same length and order.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class CourtCardManager : MonoBehaviour {
    [SerializeField]
    private CabinetContainer[]          m_courtCardContainers   = null;
    [SerializeField]
    private Card[]                      m_courtCardPrefabs      = null;
    [SerializeField]
    private UpgradeDescriptor[]         m_upgradeDescriptors    = null;
    [SerializeField]
    private Animation                   m_cabinetAnimation      = null;
    [SerializeField]
    private string                      m_cabinetOpenAnimation  = null;
    [SerializeField]
    private string                      m_cabinetCloseAnimation = null;

    private static CourtCardManager     m_instance              = null;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before Awake runs and after the object
    /// is destroyed.
    /// </summary>
    public static CourtCardManager      Instance { get { return m_instance; } }
    public Card[]                       CourtCardPrefabs { get { return m_courtCardPrefabs; } }

    public SpecialEncounterCard         CurrentCourtCard {
        get {
            // Yields the first prefab, in array order, whose Id is in the profile's card set. It
            // is null when none matches or the match is not a SpecialEncounterCard.
            return m_courtCardPrefabs.FirstOrDefault(c =>
                ProfileManager.Instance.Profile.CardSetData.CardData.Any(d => d.Id == c.CardData.Id)) as SpecialEncounterCard;
        }
    }

    #region Unity Functions

    private void Awake() {
        m_instance = this;
    }

    private void OnDestroy() {
        m_instance = null;
    }

    #endregion

    public void Init() {
        var profile = ProfileManager.Instance.Profile;
        for (var i = 0; i < m_courtCardPrefabs.Length; i++) {
            // Only create card if the cabinet doesn't already have it
            if (m_courtCardContainers[i].Cards.Count == 0) {
                // Court Cards
                var card = CardManager.Instance.BuildCard(m_courtCardPrefabs[i], DeckManager.Instance.CourtContainer) as SpecialEncounterCard;
                // A fresh profile (no court cards yet) sends prefab 0 to the dealer deck instead
                // of its cabinet, so it can be dealt during play.
                bool isFirst = i == 0 && profile.CourtCardData.Count == 0;
                if (isFirst) {
                    var deckContainer = DeckManager.Instance.DealerDeck;
                    var origAddDuration = deckContainer.AddCardDuration;
                    // A zero duration places the card instantly; the previous duration is restored
                    // straight after.
                    deckContainer.AddCardDuration = 0f;
                    CardManager.Instance.DealCard(card.Container, deckContainer, card);
                    deckContainer.AddCardDuration = origAddDuration;
                }
                else {
                    // Passing false places the card without animation and leaves the profile
                    // untouched.
                    AddCourtCard(card, card.CreatureType, card.CreaturePower, false);
                }
            }
        }
        
        for (var i = 0; i < m_upgradeDescriptors.Length; i++) {
            var upgradeDescriptor = m_upgradeDescriptors[i];
            if (upgradeDescriptor.Container.Cards.Count == 0) {
                var card = CardManager.Instance.BuildCard(upgradeDescriptor.CardPrefab, DeckManager.Instance.CourtContainer);
                AddUpgradeCard(card, upgradeDescriptor, false);
                MoveUpgradeObject(upgradeDescriptor, false);
            }

            // Updated even when the slot was already filled, so both fresh and existing cards get
            // laid out.
            upgradeDescriptor.Container.UpdateCards();
        }

        foreach (var container in m_courtCardContainers) {
            container.UpdateCards();
        }
    }

    public IEnumerator PlayAnimation(CourtCabinetAnimation a_animation) {
        var anim = string.Empty;
        switch (a_animation) {
            case CourtCabinetAnimation.Open:  anim = m_cabinetOpenAnimation; break;
            case CourtCabinetAnimation.Close: anim = m_cabinetCloseAnimation; break;
            default: throw new ArgumentOutOfRangeException("a_animation");
        }
        m_cabinetAnimation.Play(anim, PlayMode.StopAll);
        // The coroutine waits for the full clip length, so callers that yield on it resume once
        // the cabinet has finished moving.
        yield return new WaitForSeconds(m_cabinetAnimation[anim].length);
    }

    public void AddCourtCard(SpecialEncounterCard a_card, CreatureType a_creatureType, int a_power, bool a_addToProfile) {
        // Find matching card
        var matchingCard = m_courtCardPrefabs.FirstOrDefault(c => c.CardData.Id == a_card.CardData.Id);
        // Find matching index
        var index = Array.IndexOf(m_courtCardPrefabs, matchingCard);
        // The card's Id must match a prefab; otherwise IndexOf returns -1 and this lookup fails.
        var cabinet = m_courtCardContainers[index];

        var prevCardAddDuration = cabinet.AddCardDuration;
        // When the card is not being recorded, it is placed instantly.
        if (!a_addToProfile) {
            cabinet.AddCardDuration = 0f;
        }
        CardManager.Instance.DealCard(a_card.Container, cabinet, a_card);
        cabinet.AddCardDuration = prevCardAddDuration;

        // The Contains check stops the same card data from being stored twice.
        if (a_addToProfile && !ProfileManager.Instance.Profile.CourtCardData.Contains(a_card.CardData)) {
            ProfileManager.Instance.Profile.CourtCardData.Add(a_card.CardData);
        }
    }

    public void AddUpgradeCard(Card a_card, UpgradeDescriptor a_descriptor, bool a_addToProfile)
    {
        var cabinet = a_descriptor.Container;

        // A card already in its cabinet is not dealt again; placement is always instant.
        if (a_card.Container != cabinet) {
            var prevCardAddDuration = cabinet.AddCardDuration;
            cabinet.AddCardDuration = 0f;
            CardManager.Instance.DealCard(a_card.Container, cabinet, a_card);
            cabinet.AddCardDuration = prevCardAddDuration;
        }

        if (a_addToProfile && !ProfileManager.Instance.Profile.UpgradeCardData.Contains(a_card.CardData)) {
            ProfileManager.Instance.Profile.UpgradeCardData.Add(a_card.CardData);
        }
    }

    public void MoveUpgradeObject(UpgradeDescriptor a_descriptor, bool a_playAnim) {
        var upgradeObject = a_descriptor.Object;
        if (upgradeObject != null && upgradeObject.gameObject.activeSelf) {
            upgradeObject.Play("move");
            if (!a_playAnim) {
                var state = upgradeObject["move"];
                // Without animation, jumping to the end of "move" puts the object straight into
                // its final pose.
                state.normalizedTime = 1f;
            }
        }
    }

    public UpgradeDescriptor GetNextUpgradeDescriptor(Domain.Model.Data.ProfileData a_profile) {
        // Needs an exact count match: with 2 court cards, it returns the first descriptor whose
        // CourtCardsRequired is 2, or null if there is none.
        return m_upgradeDescriptors.FirstOrDefault(u => u.CourtCardsRequired == a_profile.CourtCardData.Count);
    }

    public bool IsCourtCard(Card a_card) {
        // Matches by Id, so any instance built from a court card prefab counts.
        return m_courtCardPrefabs.Any(c => c.CardData.Id == a_card.CardData.Id);
    }

    [Serializable]
    public class UpgradeDescriptor {
        public CabinetContainer     Container;
        public UpgradeCard          CardPrefab;
        /// <summary>
        /// The number of collected court cards at which GetNextUpgradeDescriptor selects this
        /// descriptor.
        /// </summary>
        public int                  CourtCardsRequired;
        /// <summary>
        /// Optional; MoveUpgradeObject skips it when it is null or inactive.
        /// </summary>
        public Animation            Object;
    }
}
