/*
 * Runs the reaper's idle phase. Begin spawns a destroyable beacon at each descriptor location, and
 * each frame Process picks a target among attackable enemies within 100 units and turns toward it.
 * Destroying a beacon posts a "darkness" order, and destroying the last one also posts
 * "vulnerable". Complete destroys any beacons that remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionReaperNormal : Action
{
	#region Fields

	[SerializeField]
	private string m_animation = "Idle";
	[SerializeField]
	private float m_rotationRate = 180f;
	[SerializeField]
	private Destroyable m_beaconPrefab;

	List<Destroyable> m_beacons = new List<Destroyable>();

	#endregion

	#region Overrides to Action

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		this.CreateBeacons();

		SageController animator = this.Animator;
		if (animator != null)
		{
			animator.SendMessage("Trigger", m_animation);
		}

		return true;
	}

	public override bool Process()
	{
		if (!base.Process())
		{
			return false;
		}
		Targetable targetable = null;
		float distance = float.MaxValue;

		Targetable self = this.Targetable;
		List<Targetable> targetables = self.EnumerateWithinRadius(100f, self.GetEnemyTeams());
		foreach (var target in targetables)
		{
			if (self.CanAttack(target))
			{
				var targetDistance = self.Distance(target);
				// The first attackable enemy is taken, and a later one replaces it only if it is
				// closer and its Team is not lower. With the current pick 10 units away on team 1,
				// an enemy 5 units away on team 0 is skipped and one 5 units away on team 2 is
				// taken.
				if (targetable == null || (targetDistance < distance && target.Team >= targetable.Team))
				{
					targetable = target;
					distance = targetDistance;
				}
			}
		}
		// Set even when null, so the controller's target clears when no enemy is in range.
		this.Controller.Target = targetable;

		if (targetable != null)
		{
			Transform transform = this.Actor.transform;
			Vector3 direction = targetable.transform.position - transform.position;
			direction.y = 0.0f;
			direction.Normalize();

			// Vector3.RotateTowards takes radians, so 180 degrees per second becomes about 3.14
			// radians times the frame time.
			Vector3 heading = Vector3.RotateTowards(transform.forward, direction, m_rotationRate * Time.deltaTime * Mathf.Deg2Rad, 0.0f);
			transform.rotation = Quaternion.LookRotation(heading);
		}

		return true;
	}

	public override void Complete()
	{
		for (int i = 0; i < m_beacons.Count; i++)
		{
			ObjectUtils.Destroy(m_beacons[i].gameObject);
		}
		m_beacons.Clear();

		base.Complete();
	}

	#endregion

	#region Private

	private ReaperController Controller
	{
		get { return this.Actor.GetComponent<ReaperController>(); }
	}

	private SageController Animator
	{
		get { return this.Controller.Model.Animator; }
	}

	private Targetable Targetable
	{
		get { return this.Actor.GetComponent<Targetable>(); }
	}

	private void CreateBeacons()
	{
		Transform[] locations = ReaperDescriptor.Instance.BeaconLocations;
		for (int i = 0; i < locations.Length; i++)
		{
			Destroyable beacon = ObjectUtils.Instantiate(m_beaconPrefab, locations[i]);
			beacon.OnDestroyed += OnBeaconDestroyed;
			m_beacons.Add(beacon);
		}
	}

	private void OnBeaconDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
	{
		// Unsubscribed and removed from the list before destruction, so Complete won't destroy
		// this beacon a second time.
		a_destroyable.OnDestroyed -= OnBeaconDestroyed;
		m_beacons.Remove(a_destroyable);
		ObjectUtils.Destroy(a_destroyable.gameObject);
		if (m_beacons.Count == 0)
		{
			// The last beacon posts vulnerable before the darkness order below.
			this.Actor.PostStimulus(new StimulusOrder("vulnerable"));
		}

		this.Actor.PostStimulus(new StimulusOrder("darkness"));
	}

	#endregion
}
