// Stand-in for GoKit (Prime31's tween library): moves its properties from their start values to their end values over the duration, after the delay, for the given iterations (-1 repeats until destroyed).
using System;
using System.Collections.Generic;

/// <summary>
/// Copies each configured property that accepts the target, waits out the delay, and prepares the
/// properties on the first tick. It then ticks them by elapsed time, wrapping the time for repeats,
/// and ticks them at the full duration before calling the completion handler.
/// </summary>
public class GoTween : AbstractGoTween
{
	private readonly object m_target;
	private readonly float m_duration;
	private readonly int m_iterations;
	private readonly GoEaseType m_easeType;
	private readonly GoUpdateType m_updateType;
	private readonly List<AbstractTweenProperty> m_properties = new List<AbstractTweenProperty>();
	private Action<AbstractGoTween> m_onComplete;
	private GoTweenState m_state = GoTweenState.Running;
	private float m_elapsed;
	private int m_iterationsDone;
	private bool m_prepared;

	internal GoTween(object a_target, float a_duration, GoTweenConfig a_config)
	{
		m_target = a_target;
		m_duration = a_duration;
		m_iterations = a_config.m_iterations;
		m_easeType = a_config.easeType;
		m_updateType = Go.defaultUpdateType;
		m_onComplete = a_config.m_onComplete;
		m_elapsed = -a_config.m_delay;
		foreach (AbstractTweenProperty configured in a_config.m_properties)
		{
			AbstractTweenProperty property = configured.CopyForTween();
			if (property.validateTarget(a_target))
			{
				property.init(this);
				m_properties.Add(property);
			}
		}
	}

	public object target { get { return m_target; } }
	public float duration { get { return m_duration; } }
	/// <summary>
	/// Always false in this stub, unlike GoKit, where a from-tween reports true.
	/// </summary>
	public bool isFrom { get { return false; } }
	public GoTweenState state { get { return m_state; } }
	internal GoEaseType easeType { get { return m_easeType; } }
	internal GoUpdateType updateType { get { return m_updateType; } }

	public void setOnCompleteHandler(Action<AbstractGoTween> a_onComplete)
	{
		m_onComplete = a_onComplete;
	}

	public void destroy()
	{
		m_state = GoTweenState.Destroyed;
		Go.Remove(this);
	}

	public void complete()
	{
		if (m_state != GoTweenState.Running)
		{
			return;
		}
		Prepare();
		Tick(m_duration);
		Finish();
	}

	public void restart()
	{
		m_elapsed = 0f;
		m_iterationsDone = 0;
		m_state = GoTweenState.Running;
		if (m_prepared)
		{
			Tick(0f);
		}
		Go.Add(this);
	}

	internal void Update(float a_deltaTime)
	{
		m_elapsed += a_deltaTime;
		if (m_elapsed < 0f)
		{
			return;
		}
		Prepare();
		if (m_elapsed < m_duration)
		{
			Tick(m_elapsed);
			return;
		}
		m_iterationsDone++;
		if (m_iterations < 0 || m_iterationsDone < m_iterations)
		{
			m_elapsed -= m_duration;
			Tick(m_elapsed);
			return;
		}
		Tick(m_duration);
		Finish();
	}

	private void Prepare()
	{
		if (!m_prepared)
		{
			m_prepared = true;
			foreach (AbstractTweenProperty property in m_properties)
			{
				property.prepareForUse();
			}
		}
	}

	private void Tick(float a_elapsed)
	{
		foreach (AbstractTweenProperty property in m_properties)
		{
			property.tick(a_elapsed);
		}
	}

	private void Finish()
	{
		m_state = GoTweenState.Complete;
		Go.Remove(this);
		if (m_onComplete != null)
		{
			m_onComplete(this);
		}
	}
}
