/*
 * Serves as the base for effects that apply their child effects in response to an event. A
 * subclass calls Trigger, which runs the CombatFilter children and shows a card unless
 * m_ignoreShowCard is set. Trigger then picks either the event's target or the container's source,
 * as set by m_entity, and applies this trigger to it. The trigger implements
 * ICombatEffectContainer, so its child CombatEffects are what get applied. Its model and effect
 * set pass through from its own Container.
 */
using System.Linq;

public abstract class CombatEffectTrigger : CombatEffect, ICombatEffectContainer
{
	public enum Entity
	{
		Target,
		Source,
	}

	[UnityEngine.SerializeField]
	private UnityEngine.Transform m_filters;

	[UnityEngine.SerializeField]
	private CombatEffectTrigger.Entity m_entity;

	[UnityEngine.SerializeField]
	private bool m_ignoreShowCard;

	private System.Collections.Generic.IEnumerable<CombatFilter> Filters
	{
		get { return ObjectUtils.GetChildren<CombatFilter>(m_filters != null ? m_filters : transform); }
	}

	protected void Trigger(ICombatEffectContainer a_container, Targetable a_target, UnityEngine.Transform a_origin)
	{
		if (CheckFilters(a_container, a_target))
		{
			// Show card.
			if (!m_ignoreShowCard)
			{
				Card.ShowCard(this);
			}

			// A null container yields a null source, so with Entity.Source the CombatTarget is
			// built from null.
			Targetable l_source = a_container != null ? a_container.Source : null;
			Targetable l_entity = GetEntity(l_source, a_target);

			CombatEffect.Apply(this, new CombatTarget(l_entity), a_origin);
		}
	}

	private bool CheckFilters(ICombatEffectContainer a_container, Targetable a_target)
	{
		System.Collections.Generic.IEnumerable<CombatFilter> l_filters = Filters;
		// Every filter must pass, so an empty set lets each event through.
		for (int i = 0, cnt = System.Linq.Enumerable.Count(l_filters); i < cnt; ++i)
		{
			CombatFilter l_filter = l_filters.ElementAt(i);
			if (!l_filter.DoCheck(a_container, a_target))
			{
				return false;
			}
		}

		return true;
	}

	private Targetable GetEntity(Targetable a_source, Targetable a_target)
	{
		switch (m_entity)
		{
			case CombatEffectTrigger.Entity.Target: return a_target;
			case CombatEffectTrigger.Entity.Source: return a_source;
		}

		// This is reached only for enum values other than Target and Source.
		throw new System.NotSupportedException();
	}

	public override string ToString()
	{
		return string.Join(", ", CombatEffects.Select(e => e.ToString()).ToArray());
	}

	#region ICombatEffectContainer

	public Model Model
	{
		get { return this.Container.Model; }
	}

	public EffectSet EffectSet
	{
		get { return this.Container.EffectSet; }
	}

	public System.Collections.Generic.IEnumerable<CombatEffect> CombatEffects
	{
		get { return ObjectUtils.GetChildren<CombatEffect>(transform); }
	}

	public CombatSourceInfo CombatSourceInfo
	{
		get { return null; }
	}

	Targetable ICombatEffectContainer.Source
	{
		get { return Source; }
	}

	/// <summary>
	/// The container reports fixed values: ability category, packing stage, no source info, and
	/// neither blockable nor interceptable.
	/// </summary>
	public CombatCategory Category
	{
		get { return CombatCategory.Ability; }
	}

	public CombatStage Stage
	{
		get { return CombatStage.Packing; }
	}

	public bool IsBlockable
	{
		get { return false; }
	}

	public bool IsInterceptable
	{
		get { return false; }
	}

	#endregion
}
