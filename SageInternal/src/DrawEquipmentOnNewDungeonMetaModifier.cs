/*
 * At the start of each new dungeon, draws an equipment card of a type picked at random from
 * m_types and shows it zoomed. It then waits until the player activates or discards the card and
 * the card stops moving. m_waitingForZoom links the coroutine to the zoom callbacks, either of
 * which clears it.
 */
using UnityEngine;
using System.Collections;

public class DrawEquipmentOnNewDungeonMetaModifier : MetaModifier 
{
    [SerializeField] private Equipment.EquipmentType[] m_types;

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

        // Int Random.Range excludes the upper bound, so every entry of m_types can be picked.
        Equipment.EquipmentType equipmentType = m_types[Random.Range(0, m_types.Length)];

        System.Type type = Equipment.GetTypeFromEquipmentType(equipmentType);
        // Matches cards whose prefab type equals the chosen type or is a base of it.
        var cardInDeck = CardManager.Instance.GetCardFromDeck(DeckManager.Instance.EquipmentDeck, c => typeof(EquipmentCard).IsAssignableFrom(c.GetType()) && (c as EquipmentCard).EquipmentPrefab.GetType().IsAssignableFrom(type));
        // With no matching card the coroutine ends without showing anything.
        if (cardInDeck == null)
            yield break;
        EquipmentCard card = cardInDeck.Card as EquipmentCard;

        DeckManager.Instance.ZoomContainer.ZoomCard(card, card.Container, OnZoomContinue, null);
        while (m_waitingForZoom)
            yield return null;

        while (card.MotionController.IsMoving)
            yield return null;
    }

    private void OnZoomContinue(Card a_card)
    {
        a_card.ZoomActivate(OnZoomActivate, OnZoomCancel);
    }

    private void OnZoomActivate(Card a_card)
    {
        a_card.Activate();
        m_waitingForZoom = false;
    }

    private void OnZoomCancel(Card a_card)
    {
        // Declining sends the card to the discard deck for that card.
        CardManager.Instance.DealCard(a_card.Container, DeckManager.Instance.GetDiscardDeck(a_card), a_card);
        m_waitingForZoom = false;
    }
}
