// Stand-in for the Unity engine (UnityEngine.dll): a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		[SerializeField] private bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled != value)
				{
					m_enabled = value;
					MonoBehaviour behaviour = this as MonoBehaviour;
					if (behaviour != null)
					{
						behaviour.Refresh();
					}
				}
			}
		}
	}
}
