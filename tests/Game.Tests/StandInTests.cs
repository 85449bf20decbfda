using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// The stand-ins behave as Unity does where the game relies on it: a clone copies only what Unity
/// serializes, and NGUI's real time is the time between frames, whoever read it before.
/// </summary>
public class StandInTests
{
	[Fact]
	public void ClonesOfADrawResultPrefabEachKeepTheirOwnQueue()
	{
		Host.Reset();
		GameObject gameObject = new GameObject("DrawMonsters");
		DrawMonsterTypeEventResult prefab = gameObject.AddComponent<DrawMonsterTypeEventResult>();
		Set(prefab, "m_creatureTypes", new[] { CreatureType.Orc, CreatureType.Goblin });
		Host.MarkPrefab(gameObject);
		DrawMonsterTypeEventResult first = (DrawMonsterTypeEventResult)Object.Instantiate(prefab);
		DrawMonsterTypeEventResult second = (DrawMonsterTypeEventResult)Object.Instantiate(prefab);
		foreach (CreatureType creatureType in Get<CreatureType[]>(first, "m_creatureTypes"))
		{
			Get<Queue<CreatureType>>(first, "m_creatureTypeQueue").Enqueue(creatureType);
		}
		Assert.Equal(2, Get<Queue<CreatureType>>(first, "m_creatureTypeQueue").Count);
		Assert.Empty(Get<Queue<CreatureType>>(second, "m_creatureTypeQueue"));
		Assert.Empty(Get<Queue<CreatureType>>(prefab, "m_creatureTypeQueue"));
		Assert.Equal(new[] { CreatureType.Orc, CreatureType.Goblin }, Get<CreatureType[]>(second, "m_creatureTypes"));
		Host.Reset();
	}

	[Fact]
	public void ARealTimeTweenAfterQuietFramesTakesItsDuration()
	{
		Host.Reset();
		GoUpdateType updateType = Go.defaultUpdateType;
		Go.defaultUpdateType = GoUpdateType.TimeScaleIndependentUpdate;
		try
		{
			Transform target = new GameObject("Tweened").transform;
			GoTween warmUp = Go.to(target, 0.5f, new GoTweenConfig().localPosition(Vector3.one));
			Assert.True(RunUntil(() => warmUp.state == GoTweenState.Complete));
			Host.RunFrames(90);
			GoTween tween = Go.to(target, 1f, new GoTweenConfig().localPosition(Vector3.zero));
			Host.RunFrames(25);
			Assert.Equal(GoTweenState.Running, tween.state);
			Assert.True(target.localPosition.x > 0f && target.localPosition.x < 1f);
			Host.RunFrames(6);
			Assert.Equal(GoTweenState.Complete, tween.state);
			Assert.True(target.localPosition == Vector3.zero);
		}
		finally
		{
			Go.defaultUpdateType = updateType;
			Host.Reset();
		}
	}
}
