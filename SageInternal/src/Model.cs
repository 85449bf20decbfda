/*
 * Component on an instantiated character or prop model that picks random accessories and rebinds
 * skinned and cloth attachments to the owner's skeleton. It also tracks named attach points and
 * live effect instances. Create instantiates a prefab under a parent and then runs Init. Init has
 * to run after parenting, because it finds the owning Controller or AnimatedProp through the
 * parent chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Model : MonoBehaviour
{
	[Serializable]
	public class AttachNode
	{
		public string Name;
		public Transform Transform;
	}

	[Serializable]
	public class Accessory
	{
		/// <summary>
		/// Candidate objects for one slot; Init picks one at random and only that one stays active.
		/// </summary>
		public GameObject[] Objects;
		[NonSerialized]
		public GameObject Object;
	}

	[SerializeField]
	private AttachNode[] m_attachNodes;

	[SerializeField]
	private Accessory[] m_accessories;

	[SerializeField]
	private SkinnedAttachment m_skinnedAttach;

	[SerializeField]
	private ClothAttachment m_clothAttach;

	[SerializeField]
	public SageController m_animator;
	List<EffectInstance> m_effectInstances = new List<EffectInstance>(); 

	public SageController Animator
	{
		get { return m_animator; }
	}

	public Bounds Bounds
	{
		get
		{
			// Starts empty so the first mesh or skinned renderer seeds the box; the model needs at
			// least one such renderer, since reading Value of an empty nullable throws.
			Bounds? bounds = null;
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			foreach (Renderer renderer in renderers)
			{
				if (renderer is MeshRenderer || renderer is SkinnedMeshRenderer)
				{
					if (bounds.HasValue)
					{
						Bounds merged = bounds.Value;
						merged.Encapsulate(renderer.bounds);
						bounds = merged;
					}
					else
					{
						bounds = renderer.bounds;
					}
				}
			}

			return bounds.Value;
		}
	}

	public static Model Create(Model a_prefab, Transform a_parent)
	{
		Model instance = ObjectUtils.Instantiate<Model>(a_prefab, a_parent);
		instance.Init();
		return instance;
	}

	public void Init()
	{
		foreach (Accessory accessory in m_accessories)
		{
			// The integer overload of Random.Range excludes the upper bound, so with three objects
			// the index is 0, 1 or 2.
			int index = UnityEngine.Random.Range(0, accessory.Objects.Length);
			accessory.Object = accessory.Objects[index];
		}

		UpdateAccessories();

		if (m_skinnedAttach != null || m_clothAttach != null)
		{
			// Remap any transforms on the new model to point to the parent's skeleton
			Model parentModel = null;
			// Uses an owning Controller's model first and otherwise the model of an AnimatedProp
			// above the parent.
			Controller controller = ObjectUtils.GetParent<Controller>(transform.parent);
			if (controller != null)
			{
				parentModel = controller.Model;
			}
			else
			{
				AnimatedProp animatedProp = ObjectUtils.GetParent<AnimatedProp>(transform.parent);
				parentModel = animatedProp.Model;
			}

			if (m_skinnedAttach != null)
			{
				m_skinnedAttach.RemapBones(parentModel.transform);
			}

			if (m_clothAttach != null)
			{
				m_clothAttach.Init(parentModel.transform);
			}
		}

		if ((!Game.IsDevRun) && (ObjectUtils.GetParent<PlayerController>(transform.parent) != null))
		{
			LevelLighting.Instance.AddTransitionModel(this);
		}
	}

	/// <summary>
	/// Returns the first node with a matching name; a null, empty or unmatched name yields the
	/// model's own transform.
	/// </summary>
	public Transform FindAttachNode(string a_attachNodeName)
	{
		if (!string.IsNullOrEmpty(a_attachNodeName))
		{
			foreach (AttachNode attachNode in m_attachNodes)
			{
				if (attachNode.Name == a_attachNodeName)
				{
					return attachNode.Transform;
				}
			}
		}

		return transform;
	}

	/// <summary>
	/// Retargets every node that points at a_from, not just the first.
	/// </summary>
	public void UpdateAttachNode(Transform a_from, Transform a_to)
	{
		foreach (AttachNode attachNode in m_attachNodes)
		{
			if (attachNode.Transform == a_from)
			{
				attachNode.Transform = a_to;
			}
		}
	}

	/// <summary>
	/// Returns the first instance created from a_effect, or null when none is registered.
	/// </summary>
	public EffectInstance GetEffectInstance(Effect a_effect)
	{
		return m_effectInstances.FirstOrDefault(e => e.SourceEffect == a_effect);
	}
	
	public void Add(EffectInstance a_effectInstance)
	{
		m_effectInstances.Add(a_effectInstance);
	}

	public void Remove(EffectInstance a_effectInstance)
	{
		m_effectInstances.Remove(a_effectInstance);
	}

	/// <summary>
	/// Deactivates every non-null candidate except the chosen one, so only the chosen object per
	/// slot stays active.
	/// </summary>
	void UpdateAccessories()
	{
		foreach (Accessory accessory in m_accessories)
		{
			foreach (GameObject obj in accessory.Objects)
			{
				if (obj != null)
				{
					obj.SetActive(obj == accessory.Object);
				}
			}
		}
	}
}
