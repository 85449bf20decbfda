using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestGame;

public class TokenTests
{
	static CardSet CardSetOf(params Card[] a_cards)
	{
		CardSet cardSet = new GameObject("TokenCards").AddComponent<CardSet>();
		cardSet.Cards.AddRange(a_cards);
		return cardSet;
	}

	[Fact]
	public void ActivatingATokenAddsRemovesAndUnpinsCardsOfThePlayersCollection()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "token_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			CardSet collection = Player.Instance.CardSet;
			Card first = collection.Cards[0];
			Card second = collection.Cards[1];
			second.CardData.Pinned = true;
			Card prefabToAdd = CardManager.Instance.GetCardById(first.CardData.Id);
			// The removed card has the same id as the added one, so the final count of two only
			// holds if removal happens and both copies are added.
			Card prefabToRemove = CardManager.Instance.GetCardById(first.CardData.Id);
			Card prefabToUnpin = CardManager.Instance.GetCardById(second.CardData.Id);

			GameObject tokenObject = new GameObject("Token");
			tokenObject.AddComponent<UISelectableItem>();
			Token token = tokenObject.AddComponent<Token>();
			// These fields are private, so reflection is used to set them.
			Set(token, "m_id", "token");
			Set(token, "m_cardSetToAdd", CardSetOf(prefabToAdd, prefabToAdd));
			Set(token, "m_cardSetToRemove", CardSetOf(prefabToRemove));
			Set(token, "m_cardSetToUnpin", CardSetOf(prefabToUnpin));
			Token activated = null;
			token.OnActivate = a_token => activated = a_token;
			Host.RunFrames(1);

			token.Selectable.ClickAction(token.Selectable);
			Host.RunFrames(2);

			Assert.Same(token, activated);
			// A destroyed UnityEngine.Object converts to false, so this checks the card object was
			// destroyed.
			Assert.False(first, "the first card of that id was removed");
			Assert.Equal(2, collection.Cards.Count(c => c.CardData.Id == prefabToAdd.CardData.Id));
			Assert.False(second.CardData.Pinned);
			// The profile must hold the same number of cards as the live collection after the
			// changes.
			Assert.Equal(collection.Cards.Count, ProfileManager.Instance.Profile.CardSetData.CardData.Count);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
