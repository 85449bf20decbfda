// Stand-in for the Unity engine (UnityEngine.dll): InteractiveCloth, keeps its mesh and attachments.
using System.Collections.Generic;

namespace UnityEngine
{
	public class InteractiveCloth : Cloth
	{
		[SerializeField] private Mesh m_mesh;
		[SerializeField] private List<Collider> m_attachedColliders = new List<Collider>();

		public Mesh mesh { get { return m_mesh; } set { m_mesh = value; } }

		public void AttachToCollider(Collider a_collider)
		{
			m_attachedColliders.Add(a_collider);
		}
	}
}
