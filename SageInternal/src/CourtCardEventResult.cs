/*
 * Plays the court card collection as one timed coroutine, then continues the encounter flow. It
 * moves the top court card, or the encounter container's top card as a fallback, into the
 * encounter container. It adds that card to the court cabinet and profile under the court camera
 * and cabinet animations, awards the next cabinet upgrade if one is due, and sets the player level
 * from the card. It then deals the player's three hands against the hand deck. A self-removing
 * encounter complete handler switches the game to the post state.
 */
using System.Collections;
using UnityEngine;
using Domain.Model;
using Domain.Model.Data;

public class CourtCardEventResult : EncounterEventResult
{
    public override bool SkipContinue
    { get { return true; } }    

    public override void Apply()
    {        
        StartCoroutine(CollectCard());
    }

    private IEnumerator CollectCard()
    {
        // Selection stays blocked for the whole sequence except during the upgrade card selection
        // below.
        UIManager.Instance.EncounterEventPanel.Hide(false, false);
        UISelectionManager.Instance.BlockSelection();

        yield return new WaitForSeconds(0.5f);

        CardContainer courtContainer = DeckManager.Instance.CourtContainer;
        // Falls back to the encounter container's top card when the court deck's top card is not a
        // special encounter card.
        SpecialEncounterCard courtCard = courtContainer.TopCard as SpecialEncounterCard;
        if (courtCard == null)
        {
            courtCard = DeckManager.Instance.EncounterContainer.TopCard as SpecialEncounterCard;
        }

        // Move to special card to the encounter container.
        EncounterContainer encounterContainer = DeckManager.Instance.EncounterContainer;
        Transform encounterContainerTransform = encounterContainer.transform;
        // The card travels over 0.5 seconds, which the wait that follows matches.
        courtCard.MotionController.SetTarget(encounterContainerTransform, Vector3.zero, Quaternion.identity, encounterContainer.Layout.GetCardTargetScale(courtCard, encounterContainer.Cards), courtCard.transform.lossyScale, 0.5f);

        yield return new WaitForSeconds(0.5f);

        Voice.Instance.PostTrigger(Voice.Trigger.CourtCollect);

        // This happens before the court collect because it gives us a chance to transition the camera in time.
        yield return StartCoroutine(Dealer.Instance.PlayAnimation(Dealer.Animation.ReactionHugeFailure));
        // Subscribed before base.Apply runs at the end of the sequence. The handler removes
        // itself, so it fires only once.
        Encounter.OnEncounterComplete += OnEncounterComplete;
        Dealer.Instance.PlayAnimation(Dealer.Animation.CourtCardToCase);

        CourtCardManager.Instance.AddCourtCard(courtCard, courtCard.CreatureType, courtCard.CreaturePower, a_addToProfile: true);

        CardCamera.Instance.Add(CardCamera.Instance.CourtCamera);        

        // Started without waiting, so the cabinet opens while the card is still travelling.
        StartCoroutine(CourtCardManager.Instance.PlayAnimation(CourtCabinetAnimation.Open));        

        // Now wait for the card to get to it's target position.
        yield return StartCoroutine(courtCard.Container.WaitForCardTransitions());

        yield return new WaitForSeconds(1.0f);

        // Null means no upgrade is due, and all upgrade steps below are skipped.
        CourtCardManager.UpgradeDescriptor upgradeDescriptor = CourtCardManager.Instance.GetNextUpgradeDescriptor(ProfileManager.Instance.Profile);

        if (upgradeDescriptor != null)
        {
            Card upgradeCard = upgradeDescriptor.Container.TopCard;
            CourtCardManager.Instance.AddUpgradeCard(upgradeCard, upgradeDescriptor, a_addToProfile: true);

            CabinetContainer cabinetContainer = upgradeDescriptor.Container;
            if (cabinetContainer != null)
            {   
                // Open the slot.
                cabinetContainer.OnSlotClicked(null);

                // Select the item in the upgrade container.
                UISelectionManager.Instance.UnlockGroup();
                UISelectionManager.Instance.SetSelectableGroup(upgradeCard.Selectable.Group);
                UISelectionManager.Instance.SetUICameraSelectedObject(upgradeCard.Selectable);

                // Wait for the card to get to it's target position.
                while (upgradeCard.Container != cabinetContainer || upgradeCard.MotionController.IsMoving)
                {
                    yield return null;
                }
                              
                UISelectionManager.Instance.UnlockGroup();
                UISelectionManager.Instance.BlockSelection();
            }
        }

        Player.Instance.Level = courtCard.TokenDifficulty;
        yield return new WaitForSeconds(0.5f);

        StartCoroutine(CourtCardManager.Instance.PlayAnimation(CourtCabinetAnimation.Close));
        yield return new WaitForSeconds(1.0f);

        CardCamera.Instance.Remove(CardCamera.Instance.CourtCamera);
        yield return StartCoroutine(CardCamera.Instance.WaitForBlend());
        
        yield return new WaitForSeconds(1.0f);

        // The upgrade object is moved only after the court camera has blended out and a reaction
        // animation has finished.
        if (upgradeDescriptor != null)
        {
            Voice.Instance.PostTrigger(Voice.Trigger.SuitCollect);
            yield return StartCoroutine(Dealer.Instance.PlayAnimation(Dealer.Animation.ReactionFailure));
            CourtCardManager.Instance.MoveUpgradeObject(upgradeDescriptor, true);
        }
        
        CardManager cardManager = CardManager.Instance;
        DeckManager deckManager = DeckManager.Instance;

        // Cycle Encounter Cards.
        StartCoroutine(cardManager.DealCards(deckManager.PlayerEquipmentHand, deckManager.HandDeck, false));
        StartCoroutine(cardManager.DealCards(deckManager.PlayerModifierHand, deckManager.HandDeck, false));
        StartCoroutine(cardManager.DealCards(deckManager.PlayerStatHand, deckManager.HandDeck, false));

        yield return StartCoroutine(deckManager.HandDeck.WaitForCardTransitions());
        base.Apply();
    }

    private void OnEncounterComplete(Encounter a_encounter)
    {
        // Moves to the post state once the encounter finishes, then unsubscribes so that later
        // encounters don't trigger it.
        Game.Instance.SetActiveGameState<GameState_Post>();

        Encounter.OnEncounterComplete -= OnEncounterComplete;
    }

    public override string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager)
    {
       return string.Empty;
    }
}
