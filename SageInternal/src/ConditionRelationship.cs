/*
 * Passes when the relationship from the first object to a second object, found relative to it,
 * shares any bit with the configured mask.
 */
using UnityEngine;

public class ConditionRelationship : Condition
{
	[SerializeField]
	private BehaviourUtils.Context m_context;
	[SerializeField]
	[HideInInspector]
	private RelationshipType m_relationships;
	[SerializeField]
	private BehaviourUtils.Context m_contextsContext = BehaviourUtils.Context.Target;

	/// <summary>
	/// The mask is hidden from the inspector and set through this property.
	/// </summary>
	public RelationshipType Relationships
	{
		get { return m_relationships; }
		set { m_relationships = value; }
	}

	protected override bool Check()
	{
		GameObject context = BehaviourUtils.GetContext(this, m_context);
		if (context == null)
			return false;

		GameObject contextsContext = BehaviourUtils.GetContext(context, m_contextsContext);
		if (contextsContext == null)
			return false;

		Targetable contextTargetable = context.GetComponent<Targetable>();
		Targetable contextsContextTargetable = contextsContext.GetComponent<Targetable>();
		if (contextTargetable == null || contextsContextTargetable == null)
			return false;

		RelationshipType relationship = contextTargetable.GetRelationship(contextsContextTargetable);
		// Any shared bit is enough; a mask of zero can never pass.
		return (relationship & m_relationships) != 0;
	}
}
