/*
 * Applies effects while exactly one living target in CombatManager counts as an ally by IsAlly,
 * and reverts them when that count changes. m_wasSolo holds the last result, so effects are
 * applied or reverted only on a transition.
 */
using UnityEngine;
using System.Linq;

public class CombatBuffSolo : CombatBuff
{
	private bool m_wasSolo;

	public CombatBuffSolo(CombatEffectBuffSolo a_effect, Controller a_targetController) : base(a_effect, a_targetController)
	{
	}

	protected new CombatEffectBuffSolo Effect
	{
		get { return base.Effect as CombatEffectBuffSolo; }
	}

	protected override void OnDeactivate()
	{
		if (m_wasSolo)
		{
			m_wasSolo = false;
			RevertEffects();
		}
	}

	protected override void OnUpdate()
	{
		Targetable targetable = TargetController.GetComponent<Targetable>();
		// Targets without a Destroyable are not counted.
		int count = CombatManager.Instance.Targets.Count(t => targetable.IsAlly(t) && t.Destroyable && !t.Destroyable.IsDead);

		bool solo = count == 1;
		if (solo && !m_wasSolo)
		{
			ApplyEffects();
		}
		else if (!solo && m_wasSolo)
		{
			RevertEffects();
		}
		m_wasSolo = solo;
	}
}
