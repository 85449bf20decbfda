using System;
using System.IO;
using System.Reflection;
using Domain.Model.Data;
using UnityEngine;
using Xunit;
using static TestGame;

public class CabinetTests
{
	static T Panel<T>(string a_name, Transform a_parent, params string[] a_labels) where T : CourtCardInfoPanel
	{
		T panel = Child<T>(a_name, a_parent);
		Set(panel, "m_background", panel.gameObject.AddComponent<UISprite>());
		foreach (string label in a_labels)
		{
			Set(panel, label, Child<UILabel>(label, panel.transform));
		}
		return panel;
	}

	static StartOptionButton Button(string a_name, Transform a_parent, UISelectableGroup a_group)
	{
		StartOptionButton button = Child<StartOptionButton>(a_name, a_parent);
		button.gameObject.AddComponent<BoxCollider>();
		UISelectableItem selectable = button.gameObject.AddComponent<UISelectableItem>();
		a_group.Selectables.Add(selectable);
		a_group.InitialSelection = a_group.InitialSelection ?? selectable;
		Set(button, "m_selectable", selectable);
		Set(button, "m_selectedSprite", Child<UISprite>("Selected", button.transform));
		Set(button, "m_unselectedSprite", Child<UISprite>("Unselected", button.transform));
		return button;
	}

	/// <summary>
	/// The cabinet's start options with the plainest parts, woken once they are all set.
	/// </summary>
	static StartOptions AddStartOptions()
	{
		GameObject root = new GameObject("StartOptions");
		root.SetActive(false);
		StartOptions startOptions = root.AddComponent<StartOptions>();
		UISelectableGroup group = root.AddComponent<UISelectableGroup>();
		Set(startOptions, "m_selectableGroup", group);
		Set(startOptions, "m_startButton", Button("Start", root.transform, group));
		Set(startOptions, "m_alterDeckButton", Button("AlterDeck", root.transform, group));

		StartOptionsContainer container = Child<StartOptionsContainer>("Container", root.transform);
		Set(container, "m_layoutPrefab", DeckManager.Instance.StartingDeck.LayoutPrefab);
		Set(container, "m_cardsSelectable", true);
		Set(container, "m_selectableGroup", UnityEngine.Object.FindObjectOfType<CabinetContainer>().Selectable.Group);
		foreach (string position in new[] { "m_leftPosition", "m_rightPosition", "m_alterationsPosition" })
		{
			Set(container, position, new GameObject(position).transform);
		}
		Set(container, "m_courtCardPanel", Panel<CourtCardLorePanel>("CourtCardPanel", root.transform, "m_titleLabel", "m_descriptionLabel", "m_loreLabel"));
		Set(container, "m_lorePanel", Panel<CourtCardLorePanel>("LorePanel", root.transform, "m_titleLabel", "m_descriptionLabel", "m_loreLabel"));
		Set(container, "m_upgradePanel", Panel<UpgradeCardInfoPanel>("UpgradePanel", root.transform, "m_titleLabel", "m_descriptionLabel"));
		Set(container, "m_shadow", Child<UISprite>("Shadow", root.transform));
		Set(startOptions, "m_container", container);

		GameObject titleObject = new GameObject("TitleScreen");
		titleObject.transform.parent = root.transform;
		titleObject.SetActive(false);
		TitleScreen title = titleObject.AddComponent<TitleScreen>();
		GameObject titleItem = new GameObject("ClickToContinue");
		titleItem.transform.parent = titleObject.transform;
		UISelectableItem titleSelectable = titleItem.AddComponent<UISelectableItem>();
		titleItem.AddComponent<BoxCollider>();
		UISelectableGroup titleGroup = titleObject.AddComponent<UISelectableGroup>();
		titleGroup.Selectables.Add(titleSelectable);
		titleGroup.InitialSelection = titleSelectable;
		UITexture texture = titleObject.AddComponent<UITexture>();
		FadeUITexture fade = titleObject.AddComponent<FadeUITexture>();
		Set(fade, "m_texture", texture);
		Set(title, "m_uiTexture", texture);
		Set(title, "materials", new Material[1]);
		Set(title, "m_selectable", titleSelectable);
		Set(title, "m_fade", fade);
		Set(startOptions, "m_titleScreen", title);

		Set(UIManager.Instance, "m_startOptions", startOptions);
		root.SetActive(true);
		return startOptions;
	}

	/// <summary>
	/// Boots a profile that has won the court card, deals the attract (an empty dealer deck leads
	/// to the cabinet), examines the card from the cabinet and confirms it; returns the options.
	/// </summary>
	static StartOptions ConfirmCourtCard(string a_dataPath, StringWriter a_errors)
	{
		Host.Reset();
		Assert.True(Program.Boot(a_dataPath, TextWriter.Null));
		ProfileManager.Instance.Profile.CourtCardData.Add(new CardData("court_card"));
		ProfileManager.Instance.Save();

		Host.Reset();
		Assert.True(Program.Boot(a_dataPath, TextWriter.Null));
		CaptureErrors(a_errors);
		CabinetContainer cabinet = UnityEngine.Object.FindObjectOfType<CabinetContainer>();
		Card courtCard = cabinet.TopCard;
		Assert.Equal("court_card", courtCard.CardData.Id);
		Assert.Empty(DeckManager.Instance.DealerDeck.Cards);
		StartOptions startOptions = AddStartOptions();
		Assert.True(Program.Click());
		UnityEngine.Object.FindObjectOfType<AttractScreen>().Selectable.OnClick();
		UISelectableGroup continueGroup = UIManager.Instance.InputScreen.GetComponent<UISelectableGroup>();
		Assert.True(RunUntil(() => UISelectionManager.Instance.LockedGroup == continueGroup));
		continueGroup.InitialSelection.OnClick();
		Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Cabinet));

		Assert.True(RunUntil(() => UISelectionManager.Instance.LockedGroup == cabinet.Selectable.Group));
		cabinet.Selectable.OnClick();
		Assert.True(RunUntil(() => UIManager.Instance.PrimaryNavBar.YButton.Action != null));
		Assert.Same(courtCard, startOptions.Container.TopCard);

		courtCard.Selectable.OnClick();
		UISelectableGroup optionsGroup = startOptions.GetComponent<UISelectableGroup>();
		Assert.True(RunUntil(() => UISelectionManager.Instance.LockedGroup == optionsGroup));
		Assert.DoesNotContain("Exception", a_errors.ToString());
		return startOptions;
	}

	[Fact]
	public void AWonCourtCardIsExaminedInTheCabinetAndItsStartOptionStartsTheRun()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "cabinet_" + Guid.NewGuid().ToString("N"));
		try
		{
			StartOptions startOptions = ConfirmCourtCard(dataPath, new StringWriter());
			startOptions.GetComponent<UISelectableGroup>().InitialSelection.OnClick();
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Map));
		}
		finally
		{
			EndBoot(dataPath);
		}
	}

	[Fact]
	public void AlteringTheDeckShowsTheTitleWhoseClickOpensTheDeckBuilder()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "title_" + Guid.NewGuid().ToString("N"));
		try
		{
			StringWriter errors = new StringWriter();
			StartOptions startOptions = ConfirmCourtCard(dataPath, errors);
			TitleScreen title = (TitleScreen)typeof(StartOptions).GetField("m_titleScreen", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(startOptions);
			Assert.False(title.gameObject.activeSelf);
			startOptions.GetComponent<UISelectableGroup>().Selectables[1].OnClick();
			Assert.True(RunUntil(() => title.gameObject.activeSelf && UISelectionManager.Instance.LockedGroup == title.GetComponent<UISelectableGroup>()));
			Assert.Same(startOptions.Container.TopCard, startOptions.ResumeCard);
			Assert.DoesNotContain("Exception", errors.ToString());

			title.Selectable.OnClick();
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_DeckBuilder));
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
