/*
 * Drives a run into the alpha end screen. Leaving the first encounter marks the alpha complete; a
 * later forfeit then shows that screen once, clearing the flag, and its click moves on to attract.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static TestGame;

public class AlphaEndTests
{
	[Fact]
	public void AnAlphaCompleteResultShowsTheEndScreenAfterTheRunOnceWhoseClickGoesOnToAttract()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "alphaend_" + Guid.NewGuid().ToString("N"));
		try
		{
			PlayToEncounter(dataPath);
			Click("Leave");
			Click("Continue");
			Assert.True(GameState_AlphaEnd.AlphaComplete);

			Key("Escape");
			Click("forfeit");
			Click("OK");
			Click("ClickToContinue");
			Assert.IsType<GameState_AlphaEnd>(Game.Instance.ActiveGameState);
			Assert.False(GameState_AlphaEnd.AlphaComplete);

			Click("ClickToContinue");
			Assert.IsType<GameState_Attract>(Game.Instance.ActiveGameState);
		}
		finally
		{
			// The flag is static, so it is reset here even when an assertion fails.
			GameState_AlphaEnd.AlphaComplete = false;
			EndBoot(dataPath);
		}
	}
}
