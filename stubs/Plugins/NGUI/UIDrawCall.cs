// Stand-in for NGUI (Tasharen's UI library): a batch of widgets drawn together, and the clipping kinds a panel can apply.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None
	}

	private Material m_dynamicMaterial;

	public Material dynamicMaterial { get { return m_dynamicMaterial; } }
}
