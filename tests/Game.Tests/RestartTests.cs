using System;
using System.IO;
using Domain.Model.Data;
using UnityEngine;
using Xunit;
using static TestGame;

public class RestartTests
{
	[Fact]
	public void ResettingTheProfileDeletesItReloadsTheTableAndStartsANewOne()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "restart_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			Game oldGame = Game.Instance;
			ProfileData oldProfile = ProfileManager.Instance.Profile;
			string oldCard = oldProfile.CardSetData.CardData[0].InstanceId;

			Game.Instance.Restart();
			Assert.False(ProfileUtils.HasPlayerProfile);
			Assert.True(RunUntil(() => Game.Instance != null && Game.Instance != oldGame && Game.Instance.ActiveGameState is GameState_AlphaSplash));

			Assert.False(oldGame);
			Assert.True(ProfileUtils.HasPlayerProfile);
			ProfileData newProfile = ProfileUtils.LoadPlayerProfile();
			Assert.NotEqual(oldCard, newProfile.CardSetData.CardData[0].InstanceId);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
