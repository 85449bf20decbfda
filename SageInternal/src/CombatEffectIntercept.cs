/*
 * While applied, this subscribes to the target controller's OnIntercept so that effects aimed at
 * that target can be caught. Each caught effect that passes the filters advances a counter, and
 * every m_frequency-th one fires this object's own effects on a chosen entity. It can also rewrite
 * the original target by reference. Revert removes the subscription, so Apply and Revert must stay
 * paired.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CombatEffectIntercept : CombatEffect, ICombatEffectContainer
{
	public enum Entity
	{
		None,
		Source,
		Target,
	}

	[SerializeField] Transform m_filters;
	/// <summary>
	/// m_entity picks who receives this object's effects when it fires; m_redirect picks the new
	/// target for the intercepted effect.
	/// </summary>
	[SerializeField] Entity m_entity = Entity.Target;
	[SerializeField] int m_frequency = 1;
	[SerializeField] Entity m_redirect;
	[SerializeField] bool m_ignoreShowCard;

	/// <summary>
	/// Passing interceptions since the last firing. The count lives on this instance, so it is
	/// shared by every controller this instance is hooked to.
	/// </summary>
	int m_counter;

	IEnumerable<CombatFilter> Filters
	{
		get
		{
			return (m_filters != null ? m_filters : transform).GetChildren<CombatFilter>();
		}
	}

	protected override void Apply(ApplyContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			Controller controller = a_context.Target.Targetable.GetComponent<Controller>();
			if (controller != null)
				controller.OnIntercept += OnIntercept;
		}
	}

	protected override void Revert(RevertContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			Controller controller = a_context.Target.Targetable.GetComponent<Controller>();
			if (controller != null)
				controller.OnIntercept -= OnIntercept;
		}
	}

	void OnIntercept(ICombatEffectContainer a_container, ref Targetable a_target)
	{
		// Filters are checked against the intercepted effect's container and its current target,
		// not against this object.
		if (CheckFilters(a_container, a_target))
		{
			// With m_frequency 3 the counter goes 1, 2, 3, fires on the third and resets. A value
			// of 1 or less fires every time.
			if (++m_counter >= m_frequency)
			{
				m_counter = 0;
				if (!m_ignoreShowCard)
					Card.ShowCard(Container);
				Targetable source = a_container.Source;
				Targetable entity = GetEntity(m_entity, source, a_target);
				// Calls CombatEffect.Apply with this object as the container, aimed at the chosen
				// entity and originating from this effect's own Source.
				CombatEffect.Apply(this, new CombatTarget(entity), Source.transform);
				// None, the default for m_redirect, sets the target to null; Source sends the
				// effect back to its own source; Target leaves it unchanged.
				a_target = GetEntity(m_redirect, source, a_target);
			}
		}
	}

	bool CheckFilters(ICombatEffectContainer a_container, Targetable a_target)
	{
		IEnumerable<CombatFilter> filters = Filters;
		int count = filters.Count();
		for (int i = 0; i < count; i++)
		{
			CombatFilter filter = filters.ElementAt(i);
			if (!filter.DoCheck(a_container, a_target))
				return false;
		}
		return true;
	}

	Targetable GetEntity(Entity a_entity, Targetable a_source, Targetable a_target)
	{
		switch (a_entity)
		{
			case Entity.None: return null;
			case Entity.Source: return a_source;
			case Entity.Target: return a_target;
			// Reached only for a value outside the three enum members.
			default: throw new System.NotSupportedException();
		}
	}

	public override string ToString()
	{
		return string.Format("Intercepts incoming effects");
	}

	public Model Model
	{
		get { return Container.Model; }
	}

	Targetable ICombatEffectContainer.Source
	{
		get { return Source; }
	}

	public EffectSet EffectSet
	{
		get { return Container.EffectSet; }
	}

	public IEnumerable<CombatEffect> CombatEffects
	{
		get { return transform.GetChildren<CombatEffect>(); }
	}

	/// <summary>
	/// As a container it reports no source info, no category and the Miss stage, and it is neither
	/// blockable nor interceptable.
	/// </summary>
	public CombatSourceInfo CombatSourceInfo
	{
		get { return null; }
	}

	public CombatCategory Category
	{
		get { return CombatCategory.None; }
	}

	public CombatStage Stage
	{
		get { return CombatStage.Miss; }
	}

	public bool IsBlockable
	{
		get { return false; }
	}

	public bool IsInterceptable
	{
		get { return false; }
	}
}
