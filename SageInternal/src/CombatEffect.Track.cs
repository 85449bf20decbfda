/*
 * Serves as the base for effects that count combat events and notify observers. A subclass calls
 * CanTrack to run the filters, then Tracked to invoke every observer's delegate, passing that
 * observer's own Targetable as the source. Observers are grouped by Targetable: AddObserver reuses
 * an existing entry and combines delegates onto it. RemoveObserver only detaches the delegate and
 * leaves the entry in the list.
 */
using System.Linq;

public abstract class CombatEffectTrack : CombatEffect
{
	public delegate void TrackEventDelegate(ICombatEffectContainer a_container, Targetable a_target, Targetable a_source);

	public class Observer
	{
		public Targetable Targetable;
		public TrackEventDelegate OnTrackEvent;
	}

	[UnityEngine.SerializeField]
	private UnityEngine.Transform m_filters;

	private System.Collections.Generic.IEnumerable<CombatFilter> Filters
	{
		// The filters are the CombatFilter children of m_filters, or of this object when m_filters
		// is unset.
		get { return ObjectUtils.GetChildren<CombatFilter>(m_filters != null ? m_filters : transform); }
	}

	public abstract float Amount { get; }

	private System.Collections.Generic.List<CombatEffectTrack.Observer> m_observers = new System.Collections.Generic.List<CombatEffectTrack.Observer>();

	public void AddObserver(Targetable a_targetable, CombatEffectTrack.TrackEventDelegate a_onTrackEvent)
	{
		CombatEffectTrack.Observer l_observer = m_observers.FirstOrDefault(o => o.Targetable == a_targetable);
		if (l_observer == null)
		{
			l_observer = new CombatEffectTrack.Observer { Targetable = a_targetable };
			m_observers.Add(l_observer);
		}

		        l_observer.OnTrackEvent += a_onTrackEvent;
	}

	public void RemoveObserver(Targetable a_targetable, CombatEffectTrack.TrackEventDelegate a_onTrackEvent)
	{
		CombatEffectTrack.Observer l_observer = m_observers.FirstOrDefault(o => o.Targetable == a_targetable);
		if (l_observer != null)
		{
			l_observer.OnTrackEvent -= a_onTrackEvent;
		}
	}

	public abstract void Reset();

	protected bool CanTrack(ICombatEffectContainer a_container, Targetable a_target)
	{
		return CheckFilters(a_container, a_target);
	}

	protected void Tracked(ICombatEffectContainer a_container, Targetable a_target)
	{
		for (int i = 0; i < m_observers.Count; ++i)
		{
			CombatEffectTrack.Observer l_observer = m_observers[i];
			if (l_observer.OnTrackEvent != null)
			{
				// The third argument is the observer's registered Targetable, not the event's
				// target.
				l_observer.OnTrackEvent.Invoke(a_container, a_target, l_observer.Targetable);
			}
		}
	}

	private bool CheckFilters(ICombatEffectContainer a_container, Targetable a_target)
	{
		System.Collections.Generic.IEnumerable<CombatFilter> l_filters = Filters;
		// Every filter must pass, so an empty set accepts each event. The enumerable is counted
		// once and then indexed with ElementAt.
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
}
