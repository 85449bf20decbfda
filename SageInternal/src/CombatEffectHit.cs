/*
 * Delivers a hit from the container's source to the target. It works out a direction and a contact
 * position, builds a Hit, and passes it to the source controller's Hit, the target controller's
 * HitBy and the target Actor as a stimulus, in that order. With no targetable, it reports a Miss
 * to the source instead.
 */
using System;
using UnityEngine;

/// <summary>
/// Serializable impulse settings, exposed through Impulse for the code that receives the hit.
/// </summary>
[Serializable]
public class HitImpulse
{
	public float Pitch;
	public float Yaw;
	public float Roll;
	public float Strength;
}

public class CombatEffectHit : CombatEffect
{
	[SerializeField] string m_hitId;
	[SerializeField] string m_sourceSlowdownId;
	[SerializeField] string m_targetSlowdownId;
	[SerializeField] HitDirection m_direction;
	[SerializeField] HitImpulse m_impulse;
	[SerializeField] string m_positionAttach;
	[SerializeField] bool m_useWeaponForPosition;
	[SerializeField] bool m_useShieldForPosition;

	public string HitId
	{
		get { return m_hitId; }
	}

	public string TargetSlowdownId
	{
		get { return m_targetSlowdownId; }
	}

	public HitDirection Direction
	{
		get { return m_direction; }
	}

	public HitImpulse Impulse
	{
		get { return m_impulse; }
	}

	protected override bool ForceApplyWhenBlocked
	{
		get { return true; }
	}

	protected override void Apply(ApplyContext a_context)
	{
		// A missing hit id only logs a warning; the hit is still delivered.
		if (string.IsNullOrEmpty(m_hitId))
			Debug.LogWarning(name + " is trying to apply without a hit id!", this);

		Controller source = Container.Source.GetComponent<Controller>();

		if (a_context.Target.Targetable != null)
		{
			Controller target = a_context.Target.Targetable.GetComponent<Controller>();

			// Direction runs from the origin to the target. When the two coincide the normalised
			// vector is zero, so the target's backward facing is used instead.
			Vector3 distance = a_context.Target.Targetable.transform.position - a_context.Origin.position;
			Vector3 direction = distance.normalized;
			if (direction.magnitude == 0)
				direction = -a_context.Target.Targetable.transform.forward;

			// The contact position defaults to the origin. With a source controller it becomes the
			// named attach node on the source's model, or on the player's weapon or shield model
			// when one of those flags is set, with the weapon taking priority.
			Vector3 position = a_context.Origin.position;
			if (source != null)
			{
				Model model = source.Model;
				if (m_useWeaponForPosition)
					model = (source as PlayerController).Inventory.Weapon.Model;
				else if (m_useShieldForPosition)
					model = (source as PlayerController).Inventory.Shield.Model;
				position = model.FindAttachNode(m_positionAttach).position;
			}

			// Despite its name, blockable holds whether this hit counts as blocked: true only when
			// the attack was blocked and ApplyWhenBlocked is off. A blocked attack that still
			// applies is treated as a block breaker, as is any attack already flagged as one.
			bool blockable = (a_context.Blocked && !ApplyWhenBlocked);
			bool blockBreaker = (a_context.BlockBreaker || (a_context.Blocked && !blockable));

			Hit hit = new Hit
			{
				Effect = this,
				Target = a_context.Target.Targetable,
				Position = position,
				Direction = direction,
				Blocked = blockable,
				BlockBreaker = blockBreaker,
			};
			if (source != null)
				source.Hit(hit);
			if (target != null)
				target.HitBy(hit);

			Actor targetActor = a_context.Target.Targetable.GetComponent<Actor>();
			if (targetActor != null)
				targetActor.PostStimulus(new StimulusHit(
					this,
					direction,
					blockable,
					blockBreaker
				));
		}
		else
		{
			Miss miss = new Miss
			{
				Effect = this,
			};
			if (source != null)
				source.Miss(miss);
		}
	}

	public override string ToString()
	{
		return "Applies a hit to the target";
	}
}
