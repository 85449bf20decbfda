/*
 * Init creates a cloth from the m_clothParams prefab on the bone that ObjectUtils.FindChild
 * locates under parentModel, sets its mesh, and adds a ClothRenderer using m_clothMaterial. It
 * attaches the cloth to the bone's collider when the bone has one; a missing bone or collider only
 * logs a warning. LateUpdate switches the cloth off while timeScale is exactly zero, and OnDestroy
 * removes the cloth instance together with this component.
 */
using UnityEngine;

public class ClothAttachment : MonoBehaviour
{
	[SerializeField]
	private InteractiveCloth m_clothParams;

	[SerializeField]
	private Material m_clothMaterial;

	[SerializeField]
	private string m_attachTo;

	[SerializeField]
	private Mesh m_clothMesh;

	private InteractiveCloth m_clothInstance;

	private void LateUpdate()
	{
		if (m_clothInstance)
		{
			m_clothInstance.enabled = !(Time.timeScale == 0f);
		}
	}

	private void OnDestroy()
	{
		if (m_clothInstance)
		{
			Object.Destroy(m_clothInstance.gameObject);
		}
	}

	public void Init(Transform parentModel)
	{
		Transform bone = ObjectUtils.FindChild(parentModel, m_attachTo);
		if (bone != null)
		{
			m_clothInstance = Object.Instantiate(m_clothParams, bone.position, bone.rotation) as InteractiveCloth;
			// Parenting to the bone makes the cloth follow the animated model.
			m_clothInstance.transform.parent = bone;
			m_clothInstance.mesh = m_clothMesh;
			ClothRenderer clothRenderer = m_clothInstance.gameObject.AddComponent<ClothRenderer>();
			clothRenderer.material = m_clothMaterial;
			Collider boneCollider = bone.collider;
			if (boneCollider != null)
			{
				m_clothInstance.AttachToCollider(boneCollider);
			}
			else
			{
				Debug.LogWarning("Cannot attach cloth (" + base.name + ") - missing collider " + m_attachTo, this);
			}
		}
		else
		{
			Debug.LogWarning("Cannot attach cloth (" + base.name + ") - unknown bone " + m_attachTo, this);
		}
	}
}
