/*
 * Builds every card in the player's card set into the attract container, clears the starting deck,
 * moves the card camera to the attract view and plays the dealer's attract animation.
 */
using UnityEngine;

public class GameState_Attract : GameState
{
    private bool m_isFirstAttract = true;

	protected override void OnEnter()
	{
		AttractContainer attractContainer = DeckManager.Instance.AttractContainer;

		float addCardDuration = attractContainer.AddCardDuration;
		// A zero duration makes the cards appear at once; the previous value is restored after the
		// loop.
		attractContainer.AddCardDuration = 0.0f;

		var cards = Player.Instance.CardSet.Cards;
		for (int i = 0; i < cards.Count; ++i)
		{
            CardManager.Instance.BuildCard(cards[i], attractContainer, true);
		}

		DeckManager.Instance.StartingDeck.Clear();

		attractContainer.AddCardDuration = addCardDuration;

        float cachedEaseDuration = CardCamera.Instance.EaseDuration;

		// The first entry snaps the camera with zero ease, which is restored right after Add;
		// later entries lerp the layout instead.
		if (m_isFirstAttract)
		{
            m_isFirstAttract = false;
            CardCamera.Instance.EaseDuration = 0.0f;
        }
        else
        {
            attractContainer.Layout.Lerp(1.5f);
        }

        CardCamera.Instance.Add(CardCamera.Instance.AttractCamera);

        CardCamera.Instance.EaseDuration = cachedEaseDuration;

        StartCoroutine(Dealer.Instance.PlayAnimation(Dealer.Animation.Attract, OnDealerAttractAnimationEvent));
	}

	protected override void OnExit()
	{}

	private void OnDealerAttractAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		// Events named speed and size pulse the layout; any other name is ignored.
		switch (a_animationEvent.stringParameter)
		{
			case "speed":
				DeckManager.Instance.AttractContainer.Layout.PulseSpeed();
				break;
			case "size":
				DeckManager.Instance.AttractContainer.Layout.PulseSize();
				break;
		}
	}
}
