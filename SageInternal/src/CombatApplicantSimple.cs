/*
 * Applies effects once in Start to the target chosen by GetTarget, and reverts them on that same
 * target when the attached Destroyable raises OnDestroyed.
 */
using UnityEngine;

public class CombatApplicantSimple : CombatApplicant
{
	private CombatTarget m_target;

	protected override void Start()
	{
		base.Start();
		m_target = GetTarget();
		Apply(m_target, transform);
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
	/// Uses the target cached in Start, so the revert reaches whatever was applied to.
	/// </summary>
	private void OnDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
	{
		Revert(m_target);
	}
}
