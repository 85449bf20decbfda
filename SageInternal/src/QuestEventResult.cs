/*
 * Builds a quest encounter card in the encounter deck and shows it zoomed. After the zoom closes,
 * the card is flipped and given a quest meta modifier that records the current slot and the
 * minimum distance. The result completes only when that modifier reports that the card was placed.
 */
using UnityEngine;
using Domain.Model.Data;

public class QuestEventResult : EncounterEventResult {
	[SerializeField]
	private EncounterCard m_questCardPrefab;
	
	[SerializeField]
	private int m_minDistance;
	
	public EncounterCard QuestCardPrefab {
		get { return m_questCardPrefab; }
	}
	
	public override void Apply() {
		// base.Apply is deferred to OnCardPlaced.
		Card card = CardManager.Instance.BuildCard(m_questCardPrefab, DeckManager.Instance.EncounterDeck, true, null);

		DeckManager.Instance.ZoomContainer.ZoomCard(card, card.Container, c => OnUnzoom(c), null);
	}
	
	private void OnUnzoom(Card a_card) {
		a_card.Flipped = true;
		
		QuestCardMetaModifier metaMod = a_card.AttachMetaModifer(typeof(QuestCardMetaModifier)) as QuestCardMetaModifier;
		
		metaMod.MinDistance = m_minDistance;
		metaMod.OriginSlot = Map.Instance.MapLayout.LastSelectedSlot;
		metaMod.OnCardPlacedAction += OnCardPlaced;
		
		metaMod.Apply();
	}
	
	private void OnCardPlaced(QuestCardMetaModifier a_modifier) {
		base.Apply();
		
		// Unsubscribes so that a later placement cannot complete this result again.
		a_modifier.OnCardPlacedAction -= OnCardPlaced;
	}
	
	public override string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager) {
		string output = string.Empty;
		
		if (m_questCardPrefab == null) {
			output = "No encounter card specified";
		}
		
		return output;
	}
}
