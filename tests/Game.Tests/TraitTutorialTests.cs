using System;
using System.IO;
using UnityEngine;
using Xunit;
using static TestGame;

public class TraitTutorialTests
{
	[Fact]
	public void TheFirstZoomOfATraitRunsItsTutorialOnceAndNotAgainOnTheNextLaunch()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "trait_" + Guid.NewGuid().ToString("N"));
		try
		{
			PlayToEncounter(dataPath);
			Click("Arm");
			Click("Continue");
			Assert.IsType<TraitTutorialDialogue>(MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Dialogue));
			// The flag stays 0 while the dialogue is open and is set only once OK is clicked.
			Assert.Equal(0, PlayerPrefs.GetInt("TUTORIAL_TRAIT_STUN"));
			Click("OK");
			Assert.Null(MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Dialogue));
			Assert.Equal(1, PlayerPrefs.GetInt("TUTORIAL_TRAIT_STUN"));

			// Zooming again in the same session must not reopen the dialogue.
			Click("sword_card");
			Assert.Null(MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Dialogue));
			Assert.Contains(DeckManager.Instance.ZoomContainer.Cards, a_card => a_card.CardData.Id == "axe_card");

			// After a relaunch the stored flag must still keep the tutorial from showing.
			Relaunch(dataPath);
			Assert.True(Program.Click());
			Click("MapLayoutSlot (0, 1)");
			Click("1");
			Click("Arm");
			Click("Continue");
			Assert.Null(MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Dialogue));
			Assert.Equal(1, PlayerPrefs.GetInt("TUTORIAL_TRAIT_STUN"));
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
