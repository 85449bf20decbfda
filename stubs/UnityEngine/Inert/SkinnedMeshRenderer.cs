// Stand-in for the Unity engine (UnityEngine.dll): SkinnedMeshRenderer, keeps its bones and bounds.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] private Transform[] m_bones = new Transform[0];
		[SerializeField] private Transform m_rootBone;
		[SerializeField] private Bounds m_localBounds;

		public Transform[] bones { get { return (Transform[])m_bones.Clone(); } set { m_bones = (Transform[])value.Clone(); } }
		public Transform rootBone { get { return m_rootBone; } set { m_rootBone = value; } }
		public Bounds localBounds { get { return m_localBounds; } set { m_localBounds = value; } }
	}
}
