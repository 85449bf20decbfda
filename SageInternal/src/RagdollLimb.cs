/*
 * Turns an animated limb into a physics ragdoll. SwitchToRagdoll hides one skinned renderer and
 * shows another, then takes the limb's transforms out of the animation setup. It then walks the
 * limb's hierarchy alongside the same-named node in the ragdoll template prefab, copying
 * colliders, rigidbodies and character joints and adding template meshes that the model lacks.
 * After that it switches every RagdollLink below the limb and detaches all rigidbodies from the
 * model. Last, it splits the incoming impulse across the template's impulse bodies; components it
 * adds and mesh pieces it instantiates are recorded in the two collections.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class RagdollLimb : MonoBehaviour
{
    [SerializeField]
    private SkinnedMeshRenderer m_skinnedRendererToHide;
    [SerializeField]
    private SkinnedMeshRenderer m_skinnedRendererToShow;
    [SerializeField]
    private float m_impulseScalar = 0.25f;

    private Stack<Component> m_ragdollComponents;
    private List<GameObject> m_ragdollMeshPieces;

    private AnimationSetup AnimationSetup
    {
        // Looked up from the limb's parent on every access rather than cached.
        get { return transform.parent.GetParent<AnimationSetup>(); }
    }

    public void SwitchToRagdoll(Vector3 a_position, Vector3 a_impulse)
    {
        // Both collections are replaced on each call, so records from an earlier switch are
        // dropped.
        m_ragdollComponents = new Stack<Component>();
        m_ragdollMeshPieces = new List<GameObject>();

        // Hide
        if (m_skinnedRendererToHide != null)
        {
            m_skinnedRendererToHide.enabled = false;
        }

        // Show
        if (m_skinnedRendererToShow != null)
        {
            m_skinnedRendererToShow.enabled = true;
        }

        // Remove the transform animations
        Transform[] transforms = GetComponentsInChildren<Transform>();
        AnimationSetup.RemoveTransforms(transforms);

        Transform templatePrefab = transform.parent.GetParent<Ragdoll>().RagdollTemplatePrefab;
        // The template node is found by this limb's GameObject name, so the limb must be named
        // like a child of the template prefab.
        Transform templateHolder = ObjectUtils.FindChild(templatePrefab, name);
        // Runs before the rigidbodies are gathered below, because that search also picks up the
        // bodies added here.
        SwitchToRagdoll(transform, templateHolder);
        // The links are switched while still parented, because RagdollLink.SwitchToRagdoll finds
        // the body to join from its own parent; the unparenting below would break that lookup.
        RagdollLink[] ragdollLinks = GetComponentsInChildren<RagdollLink>();
        for (int i = 0; i < ragdollLinks.Length; i++)
        {
            ragdollLinks[i].SwitchToRagdoll();
        }
        // The impulse bodies are found under the limb before the bodies are unparented from it.
        RagdollDefinition ragdollDefinition = templateHolder.GetComponent<RagdollDefinition>();
        Transform[] impulseBodies = ragdollDefinition.GetRagdollImpulseBodies(transform);
        // Move everything off the model
        Rigidbody[] allBodies = GetComponentsInChildren<Rigidbody>();
        // Every rigidbody under the limb becomes a root object. From here only the joints hold the
        // pieces together.
        for (int i = 0; i < allBodies.Length; i++)
        {
            Transform trans = allBodies[i].transform;
            trans.parent = null;
        }

        if (impulseBodies.Length > 0)
        {
            // Each body gets an equal share, so the total applied is a_impulse * m_impulseScalar.
            // For example, with an impulse of (0,0,40), 4 bodies and a scalar of 0.25, each body
            // gets (0,0,2.5). The length check above avoids dividing by zero when there are no
            // bodies.
            float scale = (1.0f / (float)impulseBodies.Length) * m_impulseScalar;
            Vector3 impulse = a_impulse * scale;
            for (int i = 0; i < impulseBodies.Length; i++)
            {
                Rigidbody body = impulseBodies[i].rigidbody;
                // Applying the impulse at the point of each body's bounds nearest the hit position
                // adds spin as well as push.
                Vector3 position = body.ClosestPointOnBounds(a_position);
                body.AddForceAtPosition(impulse, position, ForceMode.Impulse);
            }
        }
    }

    // Also switch the physics colliders onto the model
    private void SwitchToRagdoll(Transform a_model, Transform a_template)
    {
        // An existing collider on the model is reused. Otherwise one of the template collider's
        // exact type is added and recorded.
        if (a_template.collider != null)
        {
            Collider collider = a_model.gameObject.GetComponent<Collider>();
            if (!collider)
            {
                collider = a_model.gameObject.AddComponent(a_template.collider.GetType()) as Collider;
                m_ragdollComponents.Push(collider);
            }
            collider.material = a_template.collider.material;
            // Only box, capsule and sphere shapes are copied. Any other collider type throws,
            // possibly after the component has already been added.
            if (collider is BoxCollider)
            {
                BoxCollider boxCollider = (collider as BoxCollider);
                BoxCollider templateCollider = (a_template.collider as BoxCollider);
                boxCollider.center = templateCollider.center;
                boxCollider.size = templateCollider.size;
            }
            else if (collider is CapsuleCollider)
            {
                CapsuleCollider capsuleCollider = (collider as CapsuleCollider);
                CapsuleCollider templateCollider = (a_template.collider as CapsuleCollider);
                capsuleCollider.center = templateCollider.center;
                capsuleCollider.direction = templateCollider.direction;
                capsuleCollider.height = templateCollider.height;
                capsuleCollider.radius = templateCollider.radius;
            }
            else if (collider is SphereCollider)
            {
                SphereCollider sphereCollider = (collider as SphereCollider);
                SphereCollider templateCollider = (a_template.collider as SphereCollider);
                sphereCollider.center = templateCollider.center;
                sphereCollider.radius = templateCollider.radius;
            }
            else
            {
                throw new System.NotSupportedException();
            }
        }
        // All settings come from the template except interpolation, which is always forced to
        // Interpolate.
        if (a_template.rigidbody != null)
        {
            Rigidbody rigidbody = a_model.gameObject.GetComponent<Rigidbody>();
            if (!rigidbody)
            {
                rigidbody = a_model.gameObject.AddComponent<Rigidbody>();
                m_ragdollComponents.Push(rigidbody);
            }
            Rigidbody templateRigidbody = a_template.rigidbody;
            rigidbody.mass = templateRigidbody.mass;
            rigidbody.drag = templateRigidbody.drag;
            rigidbody.angularDrag = templateRigidbody.angularDrag;
            rigidbody.useGravity = templateRigidbody.useGravity;
            rigidbody.isKinematic = templateRigidbody.isKinematic;
            rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
            rigidbody.collisionDetectionMode = templateRigidbody.collisionDetectionMode;
            rigidbody.constraints = templateRigidbody.constraints;
        }
        if (a_template.GetComponent<CharacterJoint>())
        {
            CharacterJoint joint = a_model.gameObject.GetComponent<CharacterJoint>();
            if (!joint)
            {
                joint = a_model.gameObject.AddComponent<CharacterJoint>();
                m_ragdollComponents.Push(joint);
            }
            CharacterJoint templateJoint = a_template.GetComponent<CharacterJoint>();
            joint.highTwistLimit = templateJoint.highTwistLimit;
            joint.lowTwistLimit = templateJoint.lowTwistLimit;
            joint.rotationDrive = templateJoint.rotationDrive;
            joint.swing1Limit = templateJoint.swing1Limit;
            joint.swing2Limit = templateJoint.swing2Limit;
            joint.swingAxis = templateJoint.swingAxis;
            joint.targetAngularVelocity = templateJoint.targetAngularVelocity;
            joint.targetRotation = templateJoint.targetRotation;
            joint.anchor = templateJoint.anchor;
            joint.axis = templateJoint.axis;
            joint.breakForce = templateJoint.breakForce;
            joint.breakTorque = templateJoint.breakTorque;

            // Walks up from this model node to the first node, itself included, named like the
            // template joint's connected body. If no such node exists, connectedBody is left as it
            // was.
            Transform connectedBodyTransform = FindAssociatedNodeAscending(a_model, templateJoint.connectedBody.transform);
            if (connectedBodyTransform != null)
            {
                Rigidbody connectedBody = connectedBodyTransform.rigidbody;
                if (connectedBody == null)
                {
                    // This kinematic body is not recorded in m_ragdollComponents.
                    connectedBody = connectedBodyTransform.gameObject.AddComponent<Rigidbody>();
                    connectedBody.isKinematic = true;
                }
                joint.connectedBody = connectedBody;
            }
        }
        // Template children are matched to model children by name, taking the first match. A
        // matched child is recursed into. An unmatched child with a MeshFilter or
        // SkinnedMeshRenderer is instantiated under the model. Any other unmatched child is
        // skipped.
        Transform templateChild;
        foreach (Transform child in a_template)
        {
            templateChild = child;

            Transform modelChild = a_model.Cast<Transform>().FirstOrDefault(t => t.name == templateChild.name);

            if (modelChild != null)
            {
                SwitchToRagdoll(modelChild, templateChild);
            }
            else if (templateChild.GetComponent<MeshFilter>() != null)
            {
                Transform newChild = ObjectUtils.Instantiate(templateChild, a_model);

                m_ragdollMeshPieces.Add(newChild.gameObject);
            }
            else if (templateChild.GetComponent<SkinnedMeshRenderer>() != null)
            {
                Transform newChild = ObjectUtils.Instantiate(templateChild, a_model);
                newChild.gameObject.name = templateChild.name;
                m_ragdollMeshPieces.Add(newChild.gameObject);

                SkinnedMeshRenderer skinnedMeshRendererTemplate = templateChild.GetComponent<SkinnedMeshRenderer>();
                SkinnedMeshRenderer newSkinnedMeshRenderer = newChild.GetComponent<SkinnedMeshRenderer>();
                // The root bone is searched from the limb's own transform, not from a_model. Each
                // bone is then searched by name under that root, keeping the template's bone order
                // so the mesh's bone indices still line up.
                newSkinnedMeshRenderer.rootBone = ObjectUtils.FindChild(transform, skinnedMeshRendererTemplate.rootBone.name);

                List<Transform> newBoneList = new List<Transform>();
                for (int i = 0; i < skinnedMeshRendererTemplate.bones.Length; i++)
                {
                    string boneName = skinnedMeshRendererTemplate.bones[i].name;
                    Transform newBone = ObjectUtils.FindChild(newSkinnedMeshRenderer.rootBone, boneName);
                    newBoneList.Add(newBone);
                }
                newSkinnedMeshRenderer.bones = newBoneList.ToArray();
                newSkinnedMeshRenderer.localBounds = skinnedMeshRendererTemplate.localBounds;
            }
        }
    }

    /// <summary>
    /// Returns a_model if its name matches, otherwise the nearest ancestor with that name, or null
    /// once the root is passed. For example, starting at a hand with the template target
    /// "UpperArm", the walk goes hand, then forearm, then UpperArm, and returns UpperArm.
    /// </summary>
    private Transform FindAssociatedNodeAscending(Transform a_model, Transform a_template)
    {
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
}
