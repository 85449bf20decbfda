// Stand-in for GoKit (Prime31's tween library): starts tweens and steps them each frame from a hidden object, on scaled or real time.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Steps each running tween from a hidden object that survives level loads, only in Update, on real
/// time if the tween is time-scale independent; GoKit also steps tweens in LateUpdate and
/// FixedUpdate.
/// </summary>
public class Go : MonoBehaviour
{
	public static GoUpdateType defaultUpdateType = GoUpdateType.Update;

	private static Go m_instance;

	private readonly List<GoTween> m_tweens = new List<GoTween>();

	public static GoTween to(object a_target, float a_duration, GoTweenConfig a_config)
	{
		GoTween tween = new GoTween(a_target, a_duration, a_config);
		Add(tween);
		return tween;
	}

	public static void killAllTweensWithTarget(object a_target)
	{
		if (m_instance != null)
		{
			foreach (GoTween tween in m_instance.m_tweens.ToArray())
			{
				if (tween.target == a_target)
				{
					tween.destroy();
				}
			}
		}
	}

	internal static void Add(GoTween a_tween)
	{
		if (m_instance == null)
		{
			GameObject host = new GameObject("GoKit");
			DontDestroyOnLoad(host);
			m_instance = host.AddComponent<Go>();
		}
		if (!m_instance.m_tweens.Contains(a_tween))
		{
			m_instance.m_tweens.Add(a_tween);
		}
	}

	internal static void Remove(GoTween a_tween)
	{
		if (m_instance != null)
		{
			m_instance.m_tweens.Remove(a_tween);
		}
	}

	private void Update()
	{
		foreach (GoTween tween in m_tweens.ToArray())
		{
			Object target = tween.target as Object;
			if (!ReferenceEquals(target, null) && target == null)
			{
				tween.destroy();
			}
			else if (tween.state == GoTweenState.Running)
			{
				tween.Update(tween.updateType == GoUpdateType.TimeScaleIndependentUpdate ? RealTime.deltaTime : Time.deltaTime);
			}
		}
	}
}
