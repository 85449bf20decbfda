/*
 * Covers the audio settings: the screen reached from the pause menu, how selection moves through
 * it and comes back, and channel volumes that are stored in player prefs and read back by a fresh
 * channel.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestGame;

public class AudioSettingsTests
{
	/// <summary>
	/// Builds a bare channel with its private type set through reflection, so a test can pick the
	/// channel without a scene.
	/// </summary>
	static SoundChannel Channel(SoundChannel.Type a_type)
	{
		SoundChannel channel = new SoundChannel();
		typeof(SoundChannel).GetField("m_type", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(channel, a_type);
		return channel;
	}

	[Fact]
	public void TheAudioScreenOpensFromPauseItsButtonSelectsItsControlsAndCancelReturnsToTheButton()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "audio_" + Guid.NewGuid().ToString("N"));
		try
		{
			PauseMenuTests.BootToPause(dataPath);
			Click("settings");
			Menu audioMenu = MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Secondary);
			Assert.Equal("AudioMenu", audioMenu.name);
			Assert.Equal("Audio", UISelectionManager.Secondary.SelectedObject.name);

			Click("Audio");
			UISelectableItem[] controls = Get<UISelectableItem[]>(audioMenu.GetComponentInChildren<AudioScreen>(), "m_controls");
			Assert.Same(controls[0], UISelectionManager.Secondary.SelectedObject);
			Key("DownArrow");
			Assert.Same(controls[1], UISelectionManager.Secondary.SelectedObject);

			// Escape leaves the controls and hands selection back to the Audio button, while the
			// pause menu stays in its audio state.
			Key("Escape");
			Assert.Equal("Audio", UISelectionManager.Secondary.SelectedObject.name);
			Assert.Equal(PauseMenuManager.State.StateName.Audio, MenuManager.Instance.PauseMenuManager.CurrentState.Name);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}

	[Fact]
	public void AChannelVolumeIsKeptUnderItsOwnKeyAndReadBackAfterARelaunch()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "audio_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			Host.DataPath = dataPath;
			Channel(SoundChannel.Type.Music).Volume = 0.25f;
			Channel(SoundChannel.Type.Voice).Volume = 0.5f;
			// This second Reset stands for a relaunch: the fresh channels below must get their
			// volumes from what was stored, not from the objects that set them.
			Host.Reset();

			SoundChannel music = Channel(SoundChannel.Type.Music);
			music.Init();
			SoundChannel ambience = Channel(SoundChannel.Type.Ambience);
			ambience.Init();

			Assert.Equal(0.25f, PlayerPrefs.GetFloat("audioMusic", 1f));
			Assert.Equal(0.25f, music.Volume);
			// The ambience volume was never stored, and it comes back as 1.
			Assert.Equal(1f, ambience.Volume);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
