/*
 * Checks profile storage. A profile saved under another data version makes loading throw, and the
 * manager's Load then holds no profile. A run resumed with a blessing in the modifier hand
 * restores the saved gold, food and health exactly, without firing gold updates or doubling them
 * again.
 */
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
			// Pointing DataPath at the temporary folder comes first, so the profile path below
			// resolves inside it.
			Host.DataPath = dataPath;
			ProfileData profile = new ProfileData();
			// A profile saved as version 13 loads; the same profile saved as 12 throws.
			profile.LastSaveDataVersion = 13;
			File.WriteAllBytes(ProfileUtils.GetPlayerProfilePath(), ProfileUtils.Serialize(profile));
			ProfileManager manager = new GameObject("ProfileManager").AddComponent<ProfileManager>();
			manager.Load();
			Assert.NotNull(manager.Profile);

			profile.LastSaveDataVersion = 12;
			File.WriteAllBytes(ProfileUtils.GetPlayerProfilePath(), ProfileUtils.Serialize(profile));
			Exception error = Assert.Throws<Exception>(() => ProfileUtils.LoadPlayerProfile());
			Assert.Equal("Profile data mismatch", error.Message);
			// Loading the refused file clears the profile the manager had loaded before.
			manager.Load();
			Assert.Null(manager.Profile);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}

	[Fact]
	public void ResumingASavedRunWithABlessingInTheModifierHandGivesBackTheSavedStats()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "resume_" + Guid.NewGuid().ToString("N"));
		try
		{
			PlayToEncounter(dataPath);
			Click("Pray");
			Click("Continue");
			Click("blessing_card");
			Player.Instance.Gold += 5;
			Click("MapLayoutSlot (0, 0)");
			Assert.Equal(10, Player.Instance.Gold);
			PlayerData saved = ProfileUtils.LoadPlayerProfile().SaveData.PlayerData;
			int updates = 0;

			Relaunch(dataPath);
			// Counts gold updates during the resume. The count must stay 0, so restoring stats
			// fires no gold event.
			Player.Instance.OnGoldUpdated += a_gold => ++updates;
			Assert.True(Program.Click());

			Assert.Single(DeckManager.Instance.PlayerModifierHand.Cards);
			// Restored stats must equal the save, not a value doubled by the blessing being
			// applied again.
			Assert.Equal(new[] { saved.Gold, saved.Food, (int)saved.Health }, new[] { Player.Instance.Gold, Player.Instance.Food, (int)Player.Instance.Health });
			Assert.Equal(0, updates);
			Player.Instance.Gold += 5;
			// The blessing works again after resume: a gain of 5 counts as 10.
			Assert.Equal(saved.Gold + 10, Player.Instance.Gold);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
