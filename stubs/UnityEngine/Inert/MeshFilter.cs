// Stand-in for the Unity engine (UnityEngine.dll): MeshFilter.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		[SerializeField] private Mesh m_mesh;
		private int m_instancedBy;

		public Mesh mesh
		{
			get
			{
				if (m_instancedBy != GetInstanceID())
				{
					m_mesh = m_mesh != null ? (Mesh)Instantiate(m_mesh) : new Mesh();
					m_instancedBy = GetInstanceID();
				}
				return m_mesh;
			}
			set
			{
				m_mesh = value;
				m_instancedBy = GetInstanceID();
			}
		}
	}
}
