/*
 * Ends a dungeon run and returns to the init state. Startup reports success or failure and plays
 * the lost bet on death. It then destroys the dungeon, clears saved progress and discards the map.
 * After that it either shows the death panel, whose click runs DoDeathTransition, or resets the
 * table and waits on the input screen. Both paths run ResetTable before OnContinue switches to
 * GameState_Init.
 */
using System.Collections;
/////////////////////////////////////////////////////////////////////////////////////

public class GameState_Post : GameState
{
    //==============================
    //==============================

    protected override void OnEnter()
    {
        StartCoroutine(Startup());
    }

    //------------------------------

    protected override void OnExit()
    {
    }

    //==============================

    private void OnContinue()
    {
        Game.Instance.SetActiveGameState<GameState_Init>();
    }

    //------------------------------

    IEnumerator Startup()
    {
        UISelectionManager.Instance.BlockSelection();

        // Any death type other than None counts as a death.
        bool isDead = Player.Instance.DeathType != PlayerDeathType.None;

        if (isDead)
        {
            Analytics.PostDungeonFailure();

            yield return StartCoroutine(CardTable.Instance.LoseBet());
        }
        else
        {
            Analytics.PostDungeonSuccess();
        }

        // The dungeon is destroyed before the map cards are repositioned and progress is cleared.
        DungeonManager.Instance.DestroyDungeon(DungeonManager.Instance.Dungeon);
        yield return StartCoroutine(Map.Instance.RepositionCards());
        yield return StartCoroutine(CardTable.Instance.ActivateTokens());
        ProfileManager.Instance.ClearProgress();
        Map.Instance.PlayerCounter.Hide(true);
        yield return StartCoroutine(Map.Instance.DiscardMapLayout(false));

        UISelectionManager.Instance.UnlockGroup();

        if (isDead)
        {
            // On death, nothing continues until the death panel is clicked; the click starts the
            // reset and the switch to the init state.
            UISelectionManager.Instance.SetUICameraSelectedObject(null);
            UIDeathPanel deathPanel = UIManager.Instance.DeathPanel;
            deathPanel.Show(Player.Instance.DeathType);
            deathPanel.Selectable.ClickAction = s => { StartCoroutine(DoDeathTransition()); };
            UISelectionManager.Instance.SetSelectableGroup(deathPanel.SelectableGroup, true, true);
        }
        else
        {
            UISelectionManager.Instance.SetUICameraSelectedObject(null);
            UISelectionManager.Instance.SetSelectableGroup(null, true, false);
            yield return StartCoroutine(ResetTable());
            // OnContinue is handed to the input screen, so a successful run moves on only through
            // that screen.
            UIManager.Instance.InputScreen.Show(OnContinue);
        }
    }

    //------------------------------

    IEnumerator DoDeathTransition()
    {
        UIManager.Instance.DeathPanel.Hide();
        UISelectionManager.Instance.UnlockGroup();
        UISelectionManager.Instance.SetUICameraSelectedObject(null);
        UISelectionManager.Instance.SetSelectableGroup(null, true, false);
        yield return StartCoroutine(ResetTable());
        OnContinue();
    }

    //------------------------------

    IEnumerator ResetTable()
    {
        DeckManager deckManager = DeckManager.Instance;
        deckManager.ReserveDeck.Clear();
        yield return StartCoroutine(deckManager.RefillStartingDeck());

        // Each loop deals from the hand until its count reaches zero, so it depends on DealCard
        // taking the card out of the hand at once.
        while (deckManager.PlayerModifierHand.Cards.Count > 0)
            CardManager.Instance.DealCard(deckManager.PlayerModifierHand, deckManager.StartingDeck);

        while (deckManager.PlayerEquipmentHand.Cards.Count > 0)
            CardManager.Instance.DealCard(deckManager.PlayerEquipmentHand, deckManager.StartingDeck);

        CardContainer offscreenContainer = deckManager.OffscreenHandContainer;

        // Stat cards go to the offscreen container, not the starting deck, and are removed from
        // there below.
        while (deckManager.PlayerStatHand.Cards.Count > 0)
            CardManager.Instance.DealCard(deckManager.PlayerStatHand, offscreenContainer);

        // Removal waits until every card has finished moving into the offscreen container.
        yield return StartCoroutine(offscreenContainer.WaitForCardTransitions());

        // The walk runs from the back so that removing a card does not shift the cards still to be
        // visited.
        for (int i = offscreenContainer.Cards.Count - 1; i >= 0; --i)
        {
            Card card = offscreenContainer.Cards[i];
            offscreenContainer.RemoveCard(card);
        }

        UIManager.Instance.HandsTween.Hide();
    }
}
