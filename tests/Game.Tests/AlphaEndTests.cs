using System;
using System.IO;
using UnityEngine;
using Xunit;
using static TestGame;

public class AlphaEndTests
{
	[Fact]
	public void AnAlphaCompleteResultRoutesTheNextInitToTheEndScreenOnce()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "alphaend_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			new GameObject("Result").AddComponent<AlphaCompleteEventResult>().Apply();

			Game.Instance.SetActiveGameState<GameState_Init>();
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_AlphaEnd));
			Assert.False(GameState_AlphaEnd.AlphaComplete);

			Game.Instance.SetActiveGameState<GameState_Init>();
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Attract));
		}
		finally
		{
			GameState_AlphaEnd.AlphaComplete = false;
			EndBoot(dataPath);
		}
	}
}
