using System;
using System.IO;
using Domain.Model.Data;
using UnityEngine;
using Xunit;
using static TestGame;

// The engine stand-in is one process-wide world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ProfileTests
{
	[Fact]
	public void AProfileOfAnotherDataVersionIsRefusedAndTheManagerDropsIt()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "profile_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			Host.DataPath = dataPath;
			ProfileData profile = new ProfileData();
			profile.LastSaveDataVersion = 13;
			File.WriteAllBytes(ProfileUtils.GetPlayerProfilePath(), ProfileUtils.Serialize(profile));
			ProfileManager manager = new GameObject("ProfileManager").AddComponent<ProfileManager>();
			manager.Load();
			Assert.NotNull(manager.Profile);

			profile.LastSaveDataVersion = 12;
			File.WriteAllBytes(ProfileUtils.GetPlayerProfilePath(), ProfileUtils.Serialize(profile));
			Exception error = Assert.Throws<Exception>(() => ProfileUtils.LoadPlayerProfile());
			Assert.Equal("Profile data mismatch", error.Message);
			manager.Load();
			Assert.Null(manager.Profile);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
