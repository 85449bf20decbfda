/*
 * Applying draws one card from the equipment deck into the encounter container; Revert has nothing
 * to undo.
 */
using System.Collections;

public class InstantDrawEquipmentMetaModifier : MetaModifier
{
    public override void Apply()
    {
        StartCoroutine(DrawCard());
    }

    public override void Revert()
    {
    }

    private IEnumerator DrawCard()
    {
        OnTrigger();
        Card card = CardManager.Instance.GetCardFromDeck(DeckManager.Instance.EquipmentDeck).Card;
        IEnumerator coroutine = DeckManager.Instance.EncounterContainer.AddToEncounter(card, false);
        // Steps through AddToEncounter inside this coroutine and passes on each value it yields,
        // so Unity waits on them in turn.
        while(coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }
}
