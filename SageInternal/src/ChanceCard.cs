/*
 * Card subclass that carries a ChanceType. Activating it writes that type into its Choice, raises
 * the static OnChanceActivated, then runs the base activation. It can be dealt into the level at
 * the player spawn through a newly built container, and later dealt to its discard deck while
 * hidden.
 */
using System.Collections;
using UnityEngine;
using Domain.Model.Data;

public class ChanceCard : Card
{
    [SerializeField]
    private ChanceType m_chanceType;

    Choice m_choice;

    public static OnChanceActivatedHandler OnChanceActivated { get; set; }
    public delegate void OnChanceActivatedHandler(ChanceType a_chanceType);

    public ChanceType ChanceType
    {
        get { return m_chanceType; }
    }

    public Choice Choice 
    {
        get { return m_choice; }
        set { m_choice = value; }
    }

    public override void Activate()
    {
        // Choice must be assigned before Activate, since it is used without a null check.
        m_choice.ChanceType = m_chanceType;
        if (OnChanceActivated != null)
        {
            OnChanceActivated(m_chanceType);
        }
        base.Activate();
    }

    public void DealIntoWorld(ITransition a_transition)
    {
        Transform cardSpawn = LevelManager.Instance.CurrentLevel.PlayerSpawn;

        float dealTime = LevelManager.Instance.EncounterCardDealTime;
        string flightPath = LevelManager.Instance.EncounterCardFlightPath;
        CardContainerLayout layout = LevelManager.Instance.EncounterCardContainerLayout;

        // A skipped transition passes zero duration, so the deal happens at once.
        CardContainer cardContainer = CreateWorldCardContainer(DeckManager.Instance.EncounterContainer, cardSpawn, a_transition.Skip ? 0.0f : dealTime, flightPath, layout);

        CardManager.Instance.DealCard(Container, cardContainer, this);
    }

    public void DiscardFromWorld()
    {
        StartCoroutine(DoDiscardFromWorld());
    }

    IEnumerator DoDiscardFromWorld()
    {
        Hide();
        int layer = LayerMask.NameToLayer("3DUI");
        // Moves the whole card onto the 3DUI layer before it is dealt to the discard deck.
        gameObject.SetLayerRecursively(layer);

        CardContainer container = transform.parent.GetComponent<CardContainer>();

        CardManager.Instance.DealCard(container, DeckManager.Instance.GetDiscardDeck(this), this);
        // Waits for the discard deck's add duration so the card stays hidden for the flight, then
        // shows it again.
        yield return new WaitForSeconds(DeckManager.Instance.GetDiscardDeck(this).AddCardDuration);

        Show();
    }
}
