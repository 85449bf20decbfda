/*
 * Returns m_value times the entity's health ratio, or times one minus it when m_invert is set; a
 * null entity or one without a Destroyable gives 0.
 */
using UnityEngine;

public class CombatModifierHealth : CombatModifier
{
	[SerializeField]
	private float m_value;

	[SerializeField]
	private bool m_invert;

	protected override float GetValue(Targetable a_targetable)
	{
		if (a_targetable != null)
		{
			Destroyable destroyable = a_targetable.GetComponent<Destroyable>();
			if (destroyable != null)
			{
				float ratio = destroyable.HealthRatio;
				if (this.m_invert)
				{
					ratio = 1f - ratio;
				}
				return this.m_value * ratio;
			}
		}
		return 0f;
	}
}
