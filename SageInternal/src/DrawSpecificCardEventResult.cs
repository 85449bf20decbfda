/*
 * Draws a fixed list of designer-chosen cards instead of taking them from a deck. Apply copies the
 * prefabs into a queue before the base draw runs. Each read of NextDrawCardInfo dequeues one
 * prefab, builds a fresh card offscreen and records it in m_usedCards. When m_addToCardSet is on,
 * each built card is also added to the player's card set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Domain.Model.Data;

public class DrawSpecificCardEventResult : DrawCardEventResult {
	[SerializeField]
	private Card[] m_cardPrefabs;
	
	[SerializeField]
	private bool m_addToCardSet;
	
	private Queue<Card> m_cardPrefabQueue = new Queue<Card>();
	
	protected override DrawCardInfo NextDrawCardInfo {
		get { return GetNextDrawCardInfo(); }
	}

	protected override bool IsSet {
		// True only for two or more prefabs that all share the first prefab's runtime type; e.g.
		// three prefabs of one card class give true, while a single prefab gives false.
		get { return m_cardPrefabs.Length > 1 && m_cardPrefabs.Count(c => c.GetType() == m_cardPrefabs[0].GetType()) == m_cardPrefabs.Length; }
	}
	
	protected override bool ShowCardsDrawing {
		get { return false; }
	}
	
	public override void Apply() {
		foreach (Card c in m_cardPrefabs) {
			m_cardPrefabQueue.Enqueue(c);
		}
		
		// The queue is filled first so that draws requested through NextDrawCardInfo find the
		// prefabs in their configured order.
		base.Apply();
	}
	
	private DrawCardInfo GetNextDrawCardInfo() {
		DrawCardInfo drawCardInfo = null;
		
		// Returns null once the queue is empty or when the dequeued prefab is null.
		if (m_cardPrefabQueue.Count > 0) {
			Card cardPrefab = m_cardPrefabQueue.Dequeue();
			
			if (cardPrefab != null) {
				CardContainer source = GetSourceContainer(cardPrefab);
				float prevAddDuration = source.AddCardDuration;
				// The add duration is zeroed only while the card is built, so it is placed
				// instantly, and is then restored below for every other use of the container.
				source.AddCardDuration = 0f;
				
				Card c = CardManager.Instance.BuildCard(cardPrefab, source, true, null);
				c.InstantiatedOnDemand = true;
				
				drawCardInfo = new DrawCardInfo(c, source, source);
				
				source.AddCardDuration = prevAddDuration;
				
				if (m_addToCardSet) {
					Player.Instance.CardSet.AddCard(CardManager.Instance.GetCardById(drawCardInfo.Card.CardData.Id), false);
				}
			}
		}
		
		if (drawCardInfo != null) {
			m_usedCards.Add(drawCardInfo.Card);
		}
		
		return drawCardInfo;
	}

	protected override CardContainer GetSourceContainer(Card a_card) {
		return DeckManager.Instance.OffscreenContainer;
	}
	
	public override string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager) {
		string output = string.Empty;
		
		// Returns an empty string when nothing is wrong; any null entry yields the missing-prefab
		// message.
		if (m_cardPrefabs.Length == 0) {
			output = "No card prefabs specified";
		} else {
			foreach (Card cardPrefab in m_cardPrefabs) {
				if (cardPrefab == null) {
					output = "Missing Card Prefab";
				}
			}
		}
		
		return output;
	}
}
