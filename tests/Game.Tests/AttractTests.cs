using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AttractTests
{
	static void Set(object a_target, string a_name, object a_value)
	{
		Type type = a_target.GetType();
		while (type.GetField(a_name, BindingFlags.Instance | BindingFlags.NonPublic) == null)
		{
			type = type.BaseType;
		}
		type.GetField(a_name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(a_target, a_value);
	}

	static bool RunUntil(Func<bool> a_done)
	{
		for (int frame = 0; frame < 600; ++frame)
		{
			Host.RunFrames(1);
			if (a_done())
			{
				return true;
			}
		}
		return false;
	}

	static void Click(UISelectable a_selectable)
	{
		a_selectable.OnClick();
	}

	/// <summary>
	/// What zooming the court card needs beyond the scene: the darken overlay, the narrator, the
	/// zoom panel and the court card's encounter.
	/// </summary>
	static void AddZoomObjects()
	{
		GameObject darken = new GameObject("Darken");
		FadeUITexture fade = darken.AddComponent<FadeUITexture>();
		Set(fade, "m_texture", darken.AddComponent<UITexture>());
		Set(darken.AddComponent<UIDarken>(), "m_fade", fade);
		Set(UIManager.Instance, "m_darken", darken.GetComponent<UIDarken>());
		new GameObject("Voice").AddComponent<Voice>();

		ZoomContainer zoom = DeckManager.Instance.ZoomContainer;
		zoom.gameObject.AddComponent<MotionController>();
		Set(zoom, "m_selectableGroup", zoom.gameObject.AddComponent<UISelectableGroup>());
		zoom.CardsSelectable = true;
		GameObject panel = new GameObject("EncounterZoomPanel");
		Host.MarkPrefab(panel);
		EncounterZoomPanelLayout panelLayout = panel.AddComponent<EncounterZoomPanelLayout>();
		foreach (string label in new[] { "m_titleLabel", "m_descriptionLabel", "m_loreLabel" })
		{
			Set(panelLayout, label, panel.AddComponent<UILabel>());
		}
		Set(zoom, "m_encounterPanelLayoutPrefab", panelLayout);
		Set(zoom, "m_panelLayoutTransform", new GameObject("PanelLayout").transform);
		Set(zoom, "m_panelTween", new GameObject("PanelTween").AddComponent<UITween>());

		GameObject encounter = new GameObject("CourtEncounter");
		Host.MarkPrefab(encounter);
		((EncounterCard)DeckManager.Instance.DealerDeck.TopCard).EncounterPrefab = encounter.AddComponent<Encounter>();
	}

	[Fact]
	public void ANewProfilesDealGoesToTheStartingDeckAndTheRevealedCourtCardStartsTheRun()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "attract_" + Guid.NewGuid().ToString("N"));
		TextWriter standardError = Console.Error;
		StringWriter errors = new StringWriter();
		try
		{
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			Console.SetError(errors);
			Assert.True(Program.Click());
			Assert.IsType<GameState_Attract>(Game.Instance.ActiveGameState);
			AddZoomObjects();
			int collection = Player.Instance.CardSet.Cards.Count;
			Host.RunFrames(5);
			Assert.Equal(collection, DeckManager.Instance.AttractContainer.Cards.Count);

			Click(UnityEngine.Object.FindObjectOfType<AttractScreen>().Selectable);
			InputScreen inputScreen = UIManager.Instance.InputScreen;
			UISelectableGroup continueGroup = inputScreen.GetComponent<UISelectableGroup>();
			Assert.True(RunUntil(() => UISelectionManager.Instance.LockedGroup == continueGroup));
			Assert.Empty(DeckManager.Instance.AttractContainer.Cards);
			Assert.Equal(collection, DeckManager.Instance.StartingDeck.Cards.Count);

			Click(continueGroup.InitialSelection);
			ZoomContainer zoom = DeckManager.Instance.ZoomContainer;
			Assert.True(RunUntil(() => zoom.Cards.Count == 1));
			Card courtCard = zoom.TopCard;
			Assert.Same(CourtCardManager.Instance.CurrentCourtCard.CardData.Id, courtCard.CardData.Id);

			Assert.True(RunUntil(() => !courtCard.MotionController.IsMoving));
			Assert.DoesNotContain("Exception", errors.ToString());
			Click(courtCard.Selectable);
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Map));
			Assert.Contains(courtCard, DeckManager.Instance.StartingDeck.Cards);
		}
		finally
		{
			Console.SetError(standardError);
			Host.Reset();
			if (Directory.Exists(dataPath))
			{
				Directory.Delete(dataPath, true);
			}
		}
	}
}
