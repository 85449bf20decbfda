/*
 * Runs a repeating coroutine that applies effects to GetTarget() once per m_interval while the
 * active game state is GameState_Level_Play. When m_indicatorTime is positive, the
 * "blockable_start" and "blockable_stop" effects bracket the last part of each cycle.
 * m_showingIndicator records whether start has fired without a matching stop. Reset and
 * OnDestroyed use that flag to close an open indicator before they stop the coroutine.
 */
using UnityEngine;
using System.Collections;

public class CombatApplicantInterval : CombatApplicant
{
	[SerializeField]
	private float m_interval = 0f;
	[SerializeField]
	private float m_indicatorTime;

	private bool m_showingIndicator = false;

	protected override void Start()
	{
		base.Start();

		StartCoroutine(Apply());
	}

	private void OnEnable()
	{
		Destroyable destroyable = GetComponent<Destroyable>();
		if (destroyable)
		{
			destroyable.OnDestroyed += OnDestroyed;
		}
	}

	private void OnDisable()
	{
		Destroyable destroyable = GetComponent<Destroyable>();
		if (destroyable)
		{
			destroyable.OnDestroyed -= OnDestroyed;
		}
	}

    /// <summary>
    /// Restarts the cycle from zero. It first fires "blockable_stop" if the indicator was left open
    /// when the coroutine was stopped.
    /// </summary>
    public void Reset()
    {
        StopAllCoroutines();

        if (m_showingIndicator)
        {
            Model model = ModelUtils.GetModel(this);
            EffectSet effectSet = EffectUtils.GetEffectSet(this);
            effectSet.Trigger("blockable_stop", model);
            m_showingIndicator = false;
        }

        StartCoroutine(Apply());
    }

	/// <summary>
	/// Like Reset, but the coroutine is not restarted, so no further applications happen after
	/// destruction.
	/// </summary>
	private void OnDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
	{
		StopAllCoroutines();

		if (m_showingIndicator)
		{
            Model model = ModelUtils.GetModel(this);
            EffectSet effectSet = EffectUtils.GetEffectSet(this);
            effectSet.Trigger("blockable_stop", model);
            m_showingIndicator = false;
		}
	}

	private IEnumerator Apply()
	{
		// Waits one frame before looking up the model and effect set.
		yield return null;

		Model model = ModelUtils.GetModel(this);
		EffectSet effectSet = EffectUtils.GetEffectSet(this);

		while (true)
		{
            // The game state is only checked at the start of each cycle. A cycle that has already
            // started runs to completion even if the state changes.
            while (!(Game.Instance.ActiveGameState is GameState_Level_Play))
			{
				yield return null;
			}

			if (m_indicatorTime > 0f)
			{
				// Example: interval 3 and indicator 1 wait 2 seconds, show the indicator for 1,
				// then apply. With indicator 5 and interval 3 the wait clamps to 0, so a cycle
				// lasts 5 seconds.
				float interval = Mathf.Max(0f, m_interval - m_indicatorTime);
				yield return new WaitForSeconds(interval);

				effectSet.Trigger("blockable_start", model);
				m_showingIndicator = true;
				yield return new WaitForSeconds(m_indicatorTime);

				effectSet.Trigger("blockable_stop", model);
				m_showingIndicator = false;
			}
			else
			{
				yield return new WaitForSeconds(m_interval);
			}

			Apply(GetTarget(), transform);
		}
	}
}
