/*
 * Posts analytics on entry and exit; on entry it also triggers the deck builder voice line and
 * initialises the deck builder UI.
 */
using UnityEngine;

public class GameState_DeckBuilder : GameState
{
    protected override void OnEnter()
    {
        Analytics.PostDungeonStart();

        Voice.Instance.PostTrigger(Voice.Trigger.DeckBuilder);

        UIManager.Instance.DeckBuilder.Init();
    }

    protected override void OnExit()
    {
        Analytics.PostStartingDecks();
    }
}
