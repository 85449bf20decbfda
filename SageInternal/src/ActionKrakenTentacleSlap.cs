/*
 * Spawns one tentacle slap under a randomly chosen slap location and finishes at once, completing
 * itself inside Begin and returning false.
 */
using UnityEngine;

public class ActionKrakenTentacleSlap : Action
{
	[SerializeField]
	private KrakenTentacleSlap m_tentacleSlapPrefab;

	private KrakenController Controller => base.Actor.GetComponent<KrakenController>();

	private SageController Animator => Controller.Animator;

	private Targetable Targetable => base.Actor.GetComponent<Targetable>();

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}
		Transform[] tentacleSlapLocations = KrakenDescriptor.Instance.TentacleSlapLocations;
		Transform parent = tentacleSlapLocations[Random.Range(0, tentacleSlapLocations.Length)];
		ObjectUtils.Instantiate(m_tentacleSlapPrefab, parent);
		Complete();
		return false;
	}
}
