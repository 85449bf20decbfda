/*
 * At the start of each new dungeon, shows the top card of the blessing or curse deck zoomed and
 * activates it once the player continues, then waits for the card to finish moving.
 * m_waitingForZoom is cleared only by OnZoomContinue. No cancel callback is given, so continuing
 * is the only way out of the wait.
 */
using UnityEngine;
using System.Collections;

public class DrawModifierOnNewDungeonMetaModifier : MetaModifier 
{
    [SerializeField] private ModifierCard.ModifierType m_type;

    private bool m_waitingForZoom;

    public override void Apply()
    {
        DungeonManager.Instance.OnNewDungeon.Add(OnNewDungeon);
    }

    public override void Revert()
    {
        DungeonManager.Instance.OnNewDungeon.Remove(OnNewDungeon);
    }

    private IEnumerator OnNewDungeon()
    {
        OnTrigger();
        m_waitingForZoom = true;

        CardContainer sourceContainer = GetSource(m_type);
        Card card = sourceContainer.TopCard;

        DeckManager.Instance.ZoomContainer.ZoomCard(card, card.Container, OnZoomContinue, null);
        while (m_waitingForZoom)
            yield return null;

        while (card.MotionController.IsMoving)
            yield return null;
    }

    private CardContainer GetSource(ModifierCard.ModifierType a_type)
    {
        switch (a_type)
        {
            case ModifierCard.ModifierType.Blessing:
                return DeckManager.Instance.BlessingDeck;
            case ModifierCard.ModifierType.Curse:
                return DeckManager.Instance.CurseDeck;
        }

        // Modifier types other than blessing and curse throw, stopping the coroutine before any
        // card is shown.
        throw new System.NotSupportedException();
    }

    private void OnZoomContinue(Card a_card)
    {
        a_card.Activate();
        m_waitingForZoom = false;
    }
}
