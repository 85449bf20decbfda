/*
 * Checks that resetting the profile from the pause settings destroys the old Game, goes back to
 * the splash, and writes a new profile whose cards have new instance ids.
 */
using System;
using System.IO;
using Xunit;
using static TestGame;

public class RestartTests
{
	[Fact]
	public void ResettingTheProfileFromPauseDeletesItReloadsTheTableAndStartsANewOne()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "restart_" + Guid.NewGuid().ToString("N"));
		try
		{
			PauseMenuTests.BootToPause(dataPath);
			Game oldGame = Game.Instance;
			string oldCard = ProfileManager.Instance.Profile.CardSetData.CardData[0].InstanceId;
			Click("settings");
			Click("ResetProfile");
			Assert.Equal("ResetProfileMenu", MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Secondary).name);

			StringWriter errors = CaptureErrors();
			Click("Reset");
			// Unity's bool conversion of an object is false once it is destroyed, so the old Game
			// is gone.
			Assert.False(oldGame);
			Assert.IsType<GameState_AlphaSplash>(Game.Instance.ActiveGameState);
			// The missing-profile message is logged during the restart, and a new profile is then
			// created.
			Assert.Contains("No PlayerProfile found", errors.ToString());
			Assert.True(ProfileUtils.HasPlayerProfile);
			Assert.NotEqual(oldCard, ProfileUtils.LoadPlayerProfile().CardSetData.CardData[0].InstanceId);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
