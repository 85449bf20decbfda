// Stand-in for the Unity engine (UnityEngine.dll): Camera, renders nothing; projects points through a 60 degree perspective from its transform.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] private Rect m_pixelRect = new Rect(0f, 0f, Screen.width, Screen.height);
		[SerializeField] private CameraClearFlags m_clearFlags = CameraClearFlags.Skybox;
		[SerializeField] private RenderingPath m_renderingPath = RenderingPath.UsePlayerSettings;
		[SerializeField] private RenderTexture m_targetTexture;
		[SerializeField] private float m_nearClipPlane = 0.3f;
		[SerializeField] private float m_fieldOfView = 60f;
		[SerializeField] private int m_cullingMask = -1;

		public Rect pixelRect { get { return m_pixelRect; } set { m_pixelRect = value; } }
		public CameraClearFlags clearFlags { get { return m_clearFlags; } set { m_clearFlags = value; } }
		public RenderingPath renderingPath { get { return m_renderingPath; } set { m_renderingPath = value; } }
		public RenderTexture targetTexture { get { return m_targetTexture; } set { m_targetTexture = value; } }
		public float nearClipPlane { get { return m_nearClipPlane; } set { m_nearClipPlane = value; } }
		public int cullingMask { get { return m_cullingMask; } set { m_cullingMask = value; } }
		public float aspect { get { return m_pixelRect.width / m_pixelRect.height; } }

		private float HalfHeight(float a_depth)
		{
			return (float)System.Math.Tan(m_fieldOfView * 0.5f * Mathf.Deg2Rad) * a_depth;
		}

		public Vector3 WorldToViewportPoint(Vector3 a_position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (a_position - transform.position);
			float halfHeight = HalfHeight(local.z);
			return new Vector3(0.5f + local.x / (2f * halfHeight * aspect), 0.5f + local.y / (2f * halfHeight), local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 a_position)
		{
			float halfHeight = HalfHeight(a_position.z);
			Vector3 local = new Vector3((a_position.x - 0.5f) * 2f * halfHeight * aspect, (a_position.y - 0.5f) * 2f * halfHeight, a_position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 a_position)
		{
			Vector3 viewport = WorldToViewportPoint(a_position);
			// Ignores the pixel rect's x and y, unlike Unity, where the screen points of a camera
			// with an offset rect are shifted by that offset.
			return new Vector3(viewport.x * m_pixelRect.width, viewport.y * m_pixelRect.height, viewport.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 a_position)
		{
			return ViewportToWorldPoint(new Vector3(a_position.x / m_pixelRect.width, a_position.y / m_pixelRect.height, a_position.z));
		}
	}
}
