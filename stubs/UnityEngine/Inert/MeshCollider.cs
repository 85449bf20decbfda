// Stand-in for the Unity engine (UnityEngine.dll): MeshCollider.
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		[SerializeField] private Mesh m_sharedMesh;

		public Mesh sharedMesh { get { return m_sharedMesh; } set { m_sharedMesh = value; } }
	}
}
