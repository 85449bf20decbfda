// Stand-in for the Unity engine (UnityEngine.dll): MeshFilter.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		private Mesh m_mesh;

		public Mesh mesh
		{
			get
			{
				if (m_mesh == null)
				{
					m_mesh = new Mesh();
				}
				return m_mesh;
			}
			set { m_mesh = value; }
		}
	}
}
