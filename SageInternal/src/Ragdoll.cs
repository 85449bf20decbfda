/*
 * Turns an animated model into a physics ragdoll and back. SwitchToRagdoll copies colliders,
 * rigidbodies and character joints from a template hierarchy onto model nodes matched by name,
 * adds the template's extra mesh pieces, moves every rigidbody under a new scene root object and
 * applies an impulse. Reanimation restores the cached parents, captures the fallen pose and a
 * sampled target pose, and blends world positions and rotations between them before destroying
 * what was added. The stack of added components, the mesh piece list and the cached parent
 * relationships are shared state, so a switch must come before Begin/Process/Complete or Cancel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Ragdoll : MonoBehaviour
{
	[SerializeField]
	private Transform m_ragdollTemplatePrefab;

	[SerializeField]
	private float m_reanimateDuration = 2F;

	[SerializeField]
	private AnimationClip m_reanimatePose;

	[SerializeField]
	private bool m_hideSkinnedRenderer;

	[SerializeField]
	private bool m_ignoreTargetable;

	/// <summary>
	/// Only components added by this class, not reused existing ones; they are pushed so the latest
	/// added is destroyed first.
	/// </summary>
	private Stack<Component> m_ragdollComponents;

	private List<GameObject> m_ragdollMeshPieces;

	/// <summary>
	/// Non-null exactly while rigidbodies are detached under m_sceneParent, which is what IsActive
	/// reports.
	/// </summary>
	private List<Relationship> m_cachedRelationships;

	private SkinnedMeshRenderer m_hiddenSkinnedRenderer;

	private Transform m_sceneParent;

	private Pose m_reanimateFrom;

	private Pose m_reanimateTo;

	public delegate void ReanimatedDelegate();

	/// <summary>
	/// World-space snapshot of a transform subtree; child order follows GetChild indices so two
	/// snapshots of one hierarchy line up index by index.
	/// </summary>
	private class Pose
	{
		public Vector3 Position;

		public Quaternion Rotation;

		public List<Pose> Children;

		public Transform Transform;
	}

	private class Relationship
	{
		public Transform Parent;

		public Transform Child;
	}

	public Transform RagdollTemplatePrefab
	{
		get
		{
			return m_ragdollTemplatePrefab;
		}
	}

	public bool IsActive
	{
		get
		{
			return m_cachedRelationships != null;
		}
	}

	private SageController Animator
	{
		get
		{
			return GetComponent<SageController>();
		}
	}

	public void SwitchToRagdoll(Vector3 a_position, Vector3 a_impulse, bool a_impulseAway)
	{
		m_ragdollComponents = new Stack<Component>();
		m_ragdollMeshPieces = new List<GameObject>();
		if (m_hideSkinnedRenderer)
		{
			// Only the first enabled skinned renderer is hidden and remembered, so
			// CompleteReanimate re-enables that one alone.
			m_hiddenSkinnedRenderer = GetComponentsInChildren<SkinnedMeshRenderer>().FirstOrDefault((SkinnedMeshRenderer r) => r.enabled);
			if (m_hiddenSkinnedRenderer != null)
			{
				m_hiddenSkinnedRenderer.enabled = false;
			}
		}
		Animation modelAnimation = base.animation;
		modelAnimation.Stop();
		modelAnimation.enabled = false;
		// Captures the current animated pose before the bind pose is sampled, so SetPose below can
		// put the body back where it was.
		Pose pose = GetPose(base.transform);
		foreach (AnimationState state in modelAnimation)
		{
			if (state.enabled)
			{
				Debug.Log(state.clip.name);
			}
		}
		// Samples the "bind" clip once at full weight and then switches it off again, so the
		// template components are attached while the skeleton is in that pose; this throws if the
		// clip is missing.
		AnimationState animationState = modelAnimation["bind"];
		animationState.enabled = true;
		animationState.weight = 1f;
		modelAnimation.Sample();
		animationState.enabled = false;
		animationState.weight = 0f;
		SwitchToRagdoll(base.transform, m_ragdollTemplatePrefab);
		RagdollLink[] ragdollLinks = GetComponentsInChildren<RagdollLink>();
		for (int k = 0; k < ragdollLinks.Length; k++)
		{
			ragdollLinks[k].SwitchToRagdoll();
		}
		SetPose(pose);
		// Must run after SetPose so the rigidbodies are detached at their animated world
		// positions; it also creates m_sceneParent, which the impulse lookup below searches.
		CacheRelationshipChanges();
		if (!m_ignoreTargetable)
		{
			Targetable parent = ObjectUtils.GetParent<Targetable>(base.transform);
			if (parent != null)
			{
				// Needs at least one rigidbody under this object, since First throws on an empty
				// list; ClearRelationshipChanges never undoes this reparenting.
				parent.transform.parent = m_cachedRelationships.First().Child;
			}
		}
		RagdollDefinition ragdollDefinition = m_ragdollTemplatePrefab.GetComponent<RagdollDefinition>();
		Transform[] ragdollImpulseBodies = ragdollDefinition.GetRagdollImpulseBodies(m_sceneParent);
		if (ragdollImpulseBodies.Length > 0)
		{
			// With a_impulseAway the hit point is replaced by the average of the impulse bodies'
			// positions, and each body is pushed away from it.
			if (a_impulseAway)
			{
				a_position = Vector3.zero;
				for (int l = 0; l < ragdollImpulseBodies.Length; l++)
				{
					a_position += ragdollImpulseBodies[l].position;
				}
				a_position /= ragdollImpulseBodies.Length;
			}
			// The impulse is split evenly, e.g. four bodies and an impulse of (0,0,8) give (0,0,2)
			// each; in away mode only that magnitude of 2 is kept and the direction is recomputed
			// per body.
			float impulseShare = 1f / ragdollImpulseBodies.Length;
			for (int m = 0; m < ragdollImpulseBodies.Length; m++)
			{
				Rigidbody rigidbody = ragdollImpulseBodies[m].rigidbody;
				Vector3 closestPoint = rigidbody.ClosestPointOnBounds(a_position);
				Vector3 bodyImpulse = a_impulse * impulseShare;
				if (a_impulseAway)
				{
					bodyImpulse = (rigidbody.transform.position - a_position).normalized * bodyImpulse.magnitude;
				}
				rigidbody.AddForceAtPosition(bodyImpulse, closestPoint, ForceMode.Impulse);
			}
		}
	}

	public void ReanimateFromRagdoll(ReanimatedDelegate a_onReanimated)
	{
		if (!m_ignoreTargetable)
		{
			// Only the targetable-ignoring setup can reanimate, because the Targetable reparenting
			// done on the switch is not restored.
			throw new NotSupportedException();
		}
		StartCoroutine(DoReanimateFromRagdoll(a_onReanimated));
	}

	private void CacheRelationshipChanges()
	{
		// Each call makes a new root object named after the template, so CancelReanimate gets a
		// fresh one after ClearRelationshipChanges destroyed the old.
		GameObject sceneParentObject = new GameObject(m_ragdollTemplatePrefab.name);
		m_sceneParent = sceneParentObject.transform;
		m_cachedRelationships = new List<Relationship>();
		Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
		for (int i = 0; i < rigidbodies.Length; i++)
		{
			Transform bodyTransform = rigidbodies[i].transform;
			m_cachedRelationships.Add(new Relationship
			{
				Parent = bodyTransform.parent,
				Child = bodyTransform
			});
			bodyTransform.parent = m_sceneParent;
		}
	}

	/// <summary>
	/// Walks the template recursively, matching each template child to a direct child of a_model by
	/// name. Matched nodes reuse or add a collider, rigidbody and joint with the template's
	/// settings and recurse; unmatched template children with a mesh are instantiated as extra
	/// pieces.
	/// </summary>
	private void SwitchToRagdoll(Transform a_model, Transform a_template)
	{
		foreach (Transform templateChild in a_template)
		{
			Transform modelChild = a_model.Cast<Transform>().FirstOrDefault((Transform t) => t.name == templateChild.name);
			if (modelChild != null)
			{
				if (templateChild.collider != null)
				{
					Collider collider = modelChild.gameObject.GetComponent<Collider>();
					if (!collider)
					{
						collider = modelChild.gameObject.AddComponent(templateChild.collider.GetType()) as Collider;
						m_ragdollComponents.Push(collider);
					}
					collider.material = templateChild.collider.material;
					// Only box, capsule and sphere colliders are copied; any other type throws
					// after the component may already have been added.
					if (collider is BoxCollider)
					{
						BoxCollider boxCollider = collider as BoxCollider;
						BoxCollider templateBoxCollider = templateChild.collider as BoxCollider;
						boxCollider.center = templateBoxCollider.center;
						boxCollider.size = templateBoxCollider.size;
					}
					else if (collider is CapsuleCollider)
					{
						CapsuleCollider capsuleCollider = collider as CapsuleCollider;
						CapsuleCollider templateCapsuleCollider = templateChild.collider as CapsuleCollider;
						capsuleCollider.center = templateCapsuleCollider.center;
						capsuleCollider.direction = templateCapsuleCollider.direction;
						capsuleCollider.height = templateCapsuleCollider.height;
						capsuleCollider.radius = templateCapsuleCollider.radius;
					}
					else if (collider is SphereCollider)
					{
						SphereCollider sphereCollider = collider as SphereCollider;
						SphereCollider templateSphereCollider = templateChild.collider as SphereCollider;
						sphereCollider.center = templateSphereCollider.center;
						sphereCollider.radius = templateSphereCollider.radius;
					}
					else
					{
						throw new NotSupportedException();
					}
				}
				if (templateChild.rigidbody != null)
				{
					Rigidbody rigidbody = modelChild.gameObject.GetComponent<Rigidbody>();
					if (!rigidbody)
					{
						rigidbody = modelChild.gameObject.AddComponent<Rigidbody>();
						m_ragdollComponents.Push(rigidbody);
					}
					Rigidbody templateRigidbody = templateChild.rigidbody;
					rigidbody.mass = templateRigidbody.mass;
					rigidbody.drag = templateRigidbody.drag;
					rigidbody.angularDrag = templateRigidbody.angularDrag;
					rigidbody.useGravity = templateRigidbody.useGravity;
					rigidbody.isKinematic = templateRigidbody.isKinematic;
					// Interpolation is forced on instead of copied from the template.
					rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
					rigidbody.collisionDetectionMode = templateRigidbody.collisionDetectionMode;
					rigidbody.constraints = templateRigidbody.constraints;
				}
				if (templateChild.GetComponent<CharacterJoint>() != null)
				{
					CharacterJoint characterJoint = modelChild.gameObject.GetComponent<CharacterJoint>();
					if (!characterJoint)
					{
						characterJoint = modelChild.gameObject.AddComponent<CharacterJoint>();
						m_ragdollComponents.Push(characterJoint);
					}
					CharacterJoint templateJoint = templateChild.GetComponent<CharacterJoint>();
					characterJoint.highTwistLimit = templateJoint.highTwistLimit;
					characterJoint.lowTwistLimit = templateJoint.lowTwistLimit;
					characterJoint.rotationDrive = templateJoint.rotationDrive;
					characterJoint.swing1Limit = templateJoint.swing1Limit;
					characterJoint.swing2Limit = templateJoint.swing2Limit;
					characterJoint.swingAxis = templateJoint.swingAxis;
					characterJoint.targetAngularVelocity = templateJoint.targetAngularVelocity;
					characterJoint.targetRotation = templateJoint.targetRotation;
					characterJoint.anchor = templateJoint.anchor;
					characterJoint.axis = templateJoint.axis;
					characterJoint.breakForce = templateJoint.breakForce;
					characterJoint.breakTorque = templateJoint.breakTorque;
					// Searches upward from the parent model node, itself included, for a node
					// named like the template's connected body; with no match the joint keeps no
					// connected body.
					Transform connectedNode = FindAssociatedNodeAscending(a_model, templateJoint.connectedBody.transform);
					if (connectedNode != null)
					{
						characterJoint.connectedBody = connectedNode.rigidbody;
					}
				}
				SwitchToRagdoll(modelChild, templateChild);
			}
			else if (templateChild.GetComponent<MeshFilter>() != null)
			{
				Transform meshPiece = ObjectUtils.Instantiate(templateChild, a_model);
				meshPiece.gameObject.name = templateChild.name;
				m_ragdollMeshPieces.Add(meshPiece.gameObject);
			}
			else if (templateChild.GetComponent<SkinnedMeshRenderer>() != null)
			{
				Transform skinnedPiece = ObjectUtils.Instantiate(templateChild, a_model);
				skinnedPiece.gameObject.name = templateChild.name;
				m_ragdollMeshPieces.Add(skinnedPiece.gameObject);
				SkinnedMeshRenderer templateSkinnedRenderer = templateChild.GetComponent<SkinnedMeshRenderer>();
				SkinnedMeshRenderer pieceSkinnedRenderer = skinnedPiece.GetComponent<SkinnedMeshRenderer>();
				// The root bone is looked up by name anywhere under this object, and each bone is
				// then searched under that root, keeping the template's bone order so vertex
				// weights stay valid.
				pieceSkinnedRenderer.rootBone = ObjectUtils.FindChild(base.transform, templateSkinnedRenderer.rootBone.name);
				List<Transform> bones = new List<Transform>();
				for (int i = 0; i < templateSkinnedRenderer.bones.Length; i++)
				{
					string boneName = templateSkinnedRenderer.bones[i].name;
					Transform bone = ObjectUtils.FindChild(pieceSkinnedRenderer.rootBone, boneName);
					bones.Add(bone);
				}
				pieceSkinnedRenderer.bones = bones.ToArray();
				pieceSkinnedRenderer.localBounds = templateSkinnedRenderer.localBounds;
			}
		}
	}

	/// <summary>
	/// Only touches components this class added; pre-existing colliders and rigidbodies keep their
	/// state.
	/// </summary>
	private void EnableRagdollComponents(bool a_enable)
	{
		if (m_ragdollComponents != null)
		{
			foreach (Component ragdollComponent in m_ragdollComponents)
			{
				Collider collider = ragdollComponent as Collider;
				if (collider != null)
				{
					collider.enabled = a_enable;
				}
				Rigidbody rigidbody = ragdollComponent as Rigidbody;
				if (rigidbody != null)
				{
					rigidbody.isKinematic = !a_enable;
				}
			}
		}
	}

	private void ClearRagdollComponents()
	{
		if (m_ragdollComponents != null)
		{
			while (m_ragdollComponents.Count > 0)
			{
				// Popping destroys in reverse order of adding, so a node's joint goes before the
				// rigidbody it was added after.
				UnityEngine.Object.DestroyImmediate(m_ragdollComponents.Pop(), true);
			}
			m_ragdollComponents.Clear();
			m_ragdollComponents = null;
		}
	}

	private void ClearRagdollMeshPieces()
	{
		if (m_ragdollMeshPieces != null)
		{
			for (int i = 0; i < m_ragdollMeshPieces.Count; i++)
			{
				UnityEngine.Object.DestroyImmediate(m_ragdollMeshPieces[i], true);
			}
			m_ragdollMeshPieces.Clear();
			m_ragdollMeshPieces = null;
		}
	}

	private void ClearRelationshipChanges()
	{
		if (m_cachedRelationships != null)
		{
			for (int i = 0; i < m_cachedRelationships.Count; i++)
			{
				Relationship relationship = m_cachedRelationships[i];
				// Restores each body's original parent in the order they were detached.
				relationship.Child.parent = relationship.Parent;
			}
			m_cachedRelationships.Clear();
			m_cachedRelationships = null;
		}
		if (m_sceneParent != null)
		{
			// Destroy is deferred to the end of the frame, but the field is cleared at once so
			// IsActive and later calls no longer see it.
			UnityEngine.Object.Destroy(m_sceneParent.gameObject);
			m_sceneParent = null;
		}
	}

	private Transform FindAssociatedNodeAscending(Transform a_model, Transform a_template)
	{
		// Returns the first node, starting at a_model itself and going up through its parents,
		// whose name equals the template's; null when the root is passed with no match.
		if (a_model.name == a_template.name)
		{
			return a_model;
		}
		if (a_model.parent != null)
		{
			return FindAssociatedNodeAscending(a_model.parent, a_template);
		}
		return null;
	}

	private Pose GetPose(Transform a_transform)
	{
		Pose pose = new Pose();
		pose.Position = a_transform.position;
		pose.Rotation = a_transform.rotation;
		pose.Transform = a_transform;
		pose.Children = new List<Pose>();
		for (int i = 0; i < a_transform.childCount; i++)
		{
			Pose childPose = GetPose(a_transform.GetChild(i));
			pose.Children.Add(childPose);
		}
		return pose;
	}

	private void SetPose(Pose a_pose)
	{
		// A destroyed transform converts to false, so its subtree is skipped, e.g. mesh pieces
		// removed since the snapshot.
		if (a_pose.Transform)
		{
			a_pose.Transform.position = a_pose.Position;
			a_pose.Transform.rotation = a_pose.Rotation;
			for (int i = 0; i < a_pose.Children.Count; i++)
			{
				SetPose(a_pose.Children[i]);
			}
		}
	}

	/// <summary>
	/// Expects both poses to come from the same hierarchy: children are paired by index and the lhs
	/// child count is used, so a different tree shape throws or mismatches.
	/// </summary>
	private Pose BlendPose(Pose a_lhs, Pose a_rhs, float a_alpha)
	{
		Pose pose = new Pose();
		pose.Position = Vector3.Lerp(a_lhs.Position, a_rhs.Position, a_alpha);
		pose.Rotation = Quaternion.Slerp(a_lhs.Rotation, a_rhs.Rotation, a_alpha);
		pose.Transform = a_lhs.Transform;
		pose.Children = new List<Pose>();
		for (int i = 0; i < a_lhs.Children.Count; i++)
		{
			Pose lhsChild = a_lhs.Children[i];
			Pose rhsChild = a_rhs.Children[i];
			Pose childPose = BlendPose(lhsChild, rhsChild, a_alpha);
			pose.Children.Add(childPose);
		}
		return pose;
	}

	public void BeginReanimate()
	{
		// Physics is turned off and parents restored before the snapshot, so the fallen pose is
		// recorded in world space on the original hierarchy.
		EnableRagdollComponents(false);
		ClearRelationshipChanges();
		m_reanimateFrom = GetPose(base.transform);
		RagdollLink[] ragdollLinks = GetComponentsInChildren<RagdollLink>();
		for (int i = 0; i < ragdollLinks.Length; i++)
		{
			ragdollLinks[i].PrepareForReanimate();
		}
		Animation modelAnimation = base.animation;
		modelAnimation.Stop();
		modelAnimation.enabled = false;
		// The reanimate clip is sampled like the bind pose in SwitchToRagdoll, which moves the
		// skeleton; the next frame's ProcessReanimate overwrites that with the blend.
		AnimationState animationState = modelAnimation[m_reanimatePose.name];
		animationState.enabled = true;
		animationState.weight = 1f;
		modelAnimation.Sample();
		animationState.enabled = false;
		animationState.weight = 0f;
		m_reanimateTo = GetPose(base.transform);
		for (int j = 0; j < ragdollLinks.Length; j++)
		{
			ragdollLinks[j].BeginReanimate();
		}
	}

	public void ProcessReanimate(float a_progress)
	{
		// Progress 0 gives the fallen pose and 1 the sampled reanimate pose; values in between
		// interpolate positions linearly and rotations spherically.
		SetPose(BlendPose(m_reanimateFrom, m_reanimateTo, a_progress));
		RagdollLink[] ragdollLinks = GetComponentsInChildren<RagdollLink>();
		for (int i = 0; i < ragdollLinks.Length; i++)
		{
			ragdollLinks[i].ProcessReanimate(a_progress);
		}
	}

	public void CompleteReanimate()
	{
		ClearRagdollComponents();
		ClearRagdollMeshPieces();
		if (m_hiddenSkinnedRenderer != null)
		{
			m_hiddenSkinnedRenderer.enabled = true;
		}
		base.animation.enabled = true;
		// Animation is re-enabled before the controller is told to trigger reanimation.
		Animator.SendMessage("Trigger", "Reanimate");
		RagdollLink[] ragdollLinks = GetComponentsInChildren<RagdollLink>();
		for (int i = 0; i < ragdollLinks.Length; i++)
		{
			ragdollLinks[i].CompleteReanimate();
		}
		m_reanimateFrom = null;
		m_reanimateTo = null;
	}

	public void CancelReanimate()
	{
		RagdollLink[] ragdollLinks = GetComponentsInChildren<RagdollLink>();
		// Re-enables the added physics and detaches the bodies again, returning to the ragdoll
		// state from wherever the blend had reached.
		EnableRagdollComponents(true);
		CacheRelationshipChanges();
		for (int i = 0; i < ragdollLinks.Length; i++)
		{
			ragdollLinks[i].CancelReanimate();
		}
		m_reanimateFrom = null;
		m_reanimateTo = null;
	}

	private IEnumerator DoReanimateFromRagdoll(ReanimatedDelegate a_onReanimated)
	{
		BeginReanimate();
		float time = 0f;
		while (time < m_reanimateDuration)
		{
			float progress = time / m_reanimateDuration;
			// Eases out with a sine: with a duration of 2 and time 1, the linear value 0.5 becomes
			// sin(π/4) ≈ 0.707.
			progress = Mathf.Sin(progress * (float)Math.PI * 0.5F);
			ProcessReanimate(progress);
			yield return null;
			time += Time.deltaTime;
		}
		// The loop ends before reaching full progress, so the final pose is applied exactly here;
		// a duration of zero or less skips the loop and jumps straight to it.
		ProcessReanimate(1f);
		CompleteReanimate();
		if (a_onReanimated != null)
		{
			a_onReanimated();
		}
	}
}
