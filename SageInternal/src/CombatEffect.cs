/*
 * Runs a container's combat effects against one target and later undoes them. The static Apply
 * resolves interception and blocking once through the target's Controller. It then walks the
 * container's effects in order, rolls each effect's chance, recurses into CombatEffectGroup
 * entries and calls the virtual Apply on the rest. Each applied position is recorded as a bit in
 * an int mask. The static Revert walks the same order with that mask and calls the virtual Revert
 * on the flagged effects. Nothing is applied while the static CanProcess flag is false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Holds an optional Targetable and a world position. The single-argument constructors leave the
/// other part null or Vector3.zero.
/// </summary>
public struct CombatTarget
{
    #region Constructors

    public CombatTarget(Targetable a_targetable)
    {
        m_targetable = a_targetable;
        m_position = Vector3.zero;
    }

    public CombatTarget(Vector3 a_position)
    {
        m_targetable = null;
        m_position = a_position;
    }

    public CombatTarget(Targetable a_targetable, Vector3 a_position)
    {
        m_targetable = a_targetable;
        m_position = a_position;
    }

    #endregion

    #region Properties

    public Targetable Targetable
    {
        get
        {
            return m_targetable;
        }
    }

    public Vector3 Position
    {
        get
        {
            return m_position;
        }
    }

    #endregion

    #region Member variables

    private Targetable m_targetable;

    private Vector3 m_position;

    #endregion
}

public abstract class CombatEffect : MonoBehaviour
{
	#region Delegate member types

    /// <summary>
    /// Lets a caller raise or lower an effect's roll chance for a given target by writing through
    /// the ref argument before TestChance compares it.
    /// </summary>
    public delegate void ModifyChanceDelegate(Targetable a_target, ref float a_chance);

	#endregion

	#region Member types

	/// <summary>
	/// Per-hit data handed to each effect's Apply. Target may be an interceptor rather than the
	/// target that was hit, and Origin is the transform used for the block angle. Blocked and
	/// BlockBreaker are set in exclusive branches, so at most one is true.
	/// </summary>
	protected struct ApplyContext
    {
		#region Member variables

		public CombatTarget Target;

		public Transform Origin;

		public bool Blocked;

        public bool BlockBreaker;

		#endregion
	}

	protected struct RevertContext
    {
		#region Member variables

		public CombatTarget Target;

		#endregion
	}

	#endregion

	#region Properties

	public ICombatEffectContainer Container
	{
		get
		{
			return m_container;
		}
		
		set
		{
			m_container = value;
		}
	}

	public Targetable Source
	{
		get
		{
			return Container.Source;
		}
	}

	public ModifyChanceDelegate ModifyChance
	{
		get
		{
			return m_modifyChance;
		}
		
		set
		{
			m_modifyChance = value;
		}
	}

	public bool ApplyWhenBlocked
	{
		get
		{
			return m_applyWhenBlocked;
		}
	}

	/// <summary>
	/// When true, the effect still runs on a blocked hit even if m_applyWhenBlocked is false.
	/// </summary>
	protected virtual bool ForceApplyWhenBlocked
	{
		get
		{
			return false;
		}
	}

	#endregion

	#region Methods

	/// <summary>
	/// The returned mask must be kept and passed to Revert with the same container.
	/// </summary>
	public static int Apply(ICombatEffectContainer a_container, CombatTarget a_target, Transform a_origin)
	{
		int effectMask = 0;
		int effectCount = 0;

		Apply(a_container, a_target, a_origin, ref effectMask, ref effectCount);

		return effectMask;
	}

	public static void Revert(ICombatEffectContainer a_container, CombatTarget a_target, int a_effectMask)
	{
		int effectCount = 0;

		Revert(a_container, a_target, a_effectMask, ref effectCount);
	}

	#endregion

	#region Protected methods

	protected virtual void Apply(ApplyContext a_context)
	{
	}

	protected virtual void Revert(RevertContext a_context)
	{
	}

	#endregion

	#region Private methods

	private static void Apply(ICombatEffectContainer a_container, CombatTarget a_target, Transform a_origin, ref int a_effectMask, ref int a_effectCount)
	{
		if (!CanProcess)
		{
			return;
		}

		Controller targetController = (a_target.Targetable != null) ? a_target.Targetable.GetComponent<Controller>() : null;
		CombatTarget target = a_target;
		bool blocked = false;
		bool blockBreaker = false;

		if (targetController != null)
		{
			if (a_container.IsInterceptable)
			{
				Targetable intercepter = targetController.Intercept(a_container, a_target.Targetable);

				// A different Targetable redirects the hit to it and skips blocking. A null one
				// cancels the whole application.
				if (intercepter != a_target.Targetable)
				{
					if (intercepter == null)
					{
						return;
					}
					else
					{
						target = new CombatTarget(intercepter);
					}
				}
			}

			float blockAngle = targetController.BlockAngle;

			if (targetController.ModifyBlockAngleIn != null)
			{
				targetController.ModifyBlockAngleIn(a_container, a_target.Targetable, ref blockAngle);
			}

			// && binds tighter than ||, so ForceBlock alone blocks, while an angle block also
			// needs a positive angle and a blockable container.
			if ((targetController.ForceBlock) || (blockAngle > 0) && (CombatUtils.IsBlockable(a_container)))
			{
				if (a_target.Targetable == target.Targetable)
				{
					if (targetController.ForceBlock)
					{
						blocked = true;
					}
					else
					{
						Vector3 sourcePositionXZ = a_origin.position - a_target.Targetable.transform.position;
						sourcePositionXZ.y = 0;
						sourcePositionXZ.Normalize();

						float relativeAngle = Vector3.Angle(a_target.Targetable.transform.forward, sourcePositionXZ);

						// The origin direction is flattened to the XZ plane. With blockAngle 90,
						// an origin up to 45 degrees either side of the target's forward is
						// blocked.
						if (relativeAngle <= blockAngle * 0.5f)
						{
							float breakChance = 0.0f;

							Controller sourceController = a_container.Source.GetComponent<Controller>();

							if ((sourceController != null) && (sourceController.ModifyBlockBreakOut != null))
							{
								sourceController.ModifyBlockBreakOut(a_container, a_target.Targetable, ref breakChance);
							}

							if (targetController.ModifyBlockBreakIn != null)
							{
								targetController.ModifyBlockBreakIn(a_container, a_target.Targetable, ref breakChance);
							}

							// With no break chance the hit is blocked. With 0.25 it is blocked
							// about 75 percent of the time and otherwise flagged as a block
							// breaker.
							if ((breakChance == 0)|| (UnityEngine.Random.value > breakChance))
							{
								blocked = true;
							}
							else
							{
								blockBreaker = true;
							}
						}
					}
				}
			}
		}

		ApplyContext context = new ApplyContext();

		context.Target = target;
		context.Origin = a_origin;
		context.Blocked = blocked;
		context.BlockBreaker = blockBreaker;

		IEnumerable<CombatEffect> effects = a_container.CombatEffects;
		int count = effects.Count();

		for (int i = 0; i < count; ++i)
		{
			CombatEffect effect = effects.ElementAt(i);

			// Assigned before the chance roll so Source and the subclasses can reach the
			// container.
			effect.Container = a_container;

			// Chance, group filters and nested groups use the original target, while plain effects
			// receive context.Target, which may be the interceptor.
			if (effect.TestChance(a_target))
			{
				if ((!blocked) || (effect.m_applyWhenBlocked) || (effect.ForceApplyWhenBlocked))
				{
					CombatEffectGroup group = effect as CombatEffectGroup;

					if ((group == null) || (group.CheckFilters(a_target.Targetable)))
					{
						// Each position owns bit (index & 31). A group at index 0 holding two
						// effects takes 0 for itself and 1 and 2 for its children, and the next
						// sibling gets 4. Indices from 32 upward reuse low bits.
						a_effectMask |= 1 << (a_effectCount & 31);

						if (group == null)
						{
							effect.Apply(context);
						}
						else
						{
							if (!group.IgnoreShowCard)
							{
								Card.ShowCard(a_container);
							}

							a_effectCount++;
							Apply(group, a_target, context.Origin, ref a_effectMask, ref a_effectCount);
						}
					}
				}
			}

			a_effectCount++;
		}
	}

	private static void Revert(ICombatEffectContainer a_container, CombatTarget a_target, int a_effectMask, ref int a_effectCount)
	{
		RevertContext context = new RevertContext();

		context.Target = a_target;

		IEnumerable<CombatEffect> effects = a_container.CombatEffects;
		int count = effects.Count();

		for (int i = 0; i < count; ++i)
		{
			// Indices advance exactly as in Apply and descend into a group only when its bit is
			// set, so the container's effect list must be unchanged between the two calls or bits
			// map to the wrong effects.
			if ((a_effectMask & (1 << (a_effectCount & 31))) != 0)
			{
				CombatEffect effect = effects.ElementAt(i);
				CombatEffectGroup group = effect as CombatEffectGroup;

				if (group == null)
				{
					effect.Revert(context);
				}
				else
				{
					a_effectCount++;
					Revert(group, context.Target, a_effectMask, ref a_effectCount);
				}
			}

			a_effectCount++;
		}
	}

	private bool TestChance(CombatTarget a_target)
	{
		float chance = m_chance;

		if (m_modifyChance != null)
		{
			m_modifyChance(a_target.Targetable, ref chance);
		}

		// A chance of 1 or more always passes. A chance of 0.3 passes when Random.value is below
		// it, roughly 30 percent of the time, and 0 never passes.
		return ((chance >= 1) || (chance > UnityEngine.Random.value));
	}

	#endregion

	#region Member variables

	[SerializeField]
	private bool m_applyWhenBlocked = false;

	[SerializeField]
	private float m_chance = 1;

	public static bool CanProcess = false;

	private ICombatEffectContainer m_container;

	private ModifyChanceDelegate m_modifyChance = null;

	#endregion
}
