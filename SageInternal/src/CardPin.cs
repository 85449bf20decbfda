/*
 * Each time it is read, card data comes from the sibling Card component; Start re-runs Pin for
 * cards whose data is already pinned, and Unpin writes the cleared flag back through the player's
 * card set.
 */
using UnityEngine;
using Domain.Model.Data;

public abstract class CardPin : MonoBehaviour
{
    protected CardData CardData
    {
        get { return GetComponent<Card>().CardData; }
    }

    private void Start()
    {
        if (CardData.Pinned)
        {
            Pin();
        }
    }

    protected virtual void Pin()
    {
        CardData.Pinned = true;
    }

    protected void Unpin()
    {
        CardData.Pinned = false;
        Player.Instance.CardSet.UpdateCardData(CardData);
    }
}
