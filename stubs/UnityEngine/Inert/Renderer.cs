// Stand-in for the Unity engine (UnityEngine.dll): Renderer, kept values and no drawing.
namespace UnityEngine
{
	/// <summary>
	/// Draws nothing; bounds is a zero-size box at the transform position, not the rendered extent
	/// as in Unity.
	/// </summary>
	public class Renderer : Component
	{
		[SerializeField] private Material[] m_materials = new Material[0];
		private int m_instancedBy;
		[SerializeField] private bool m_enabled = true;
		[SerializeField] private bool m_castShadows = true;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool castShadows { get { return m_castShadows; } set { m_castShadows = value; } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public Material[] sharedMaterials
		{
			get { return (Material[])m_materials.Clone(); }
			set
			{
				m_materials = (Material[])value.Clone();
				m_instancedBy = 0;
			}
		}

		public Material material
		{
			get
			{
				if (m_materials.Length == 0)
				{
					m_materials = new Material[1];
				}
				if (m_instancedBy != GetInstanceID())
				{
					m_materials[0] = m_materials[0] != null ? new Material(m_materials[0]) : new Material();
					m_instancedBy = GetInstanceID();
				}
				return m_materials[0];
			}
			set
			{
				if (m_materials.Length == 0)
				{
					m_materials = new Material[1];
				}
				m_materials[0] = value;
				m_instancedBy = GetInstanceID();
			}
		}
	}
}
