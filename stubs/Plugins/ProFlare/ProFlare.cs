// Stand-in for ProFlare (lens flare plug-in): keeps its global alpha and draws no flare.
using UnityEngine;

public class ProFlare : MonoBehaviour
{
	[SerializeField] private float m_globalAlpha = 1f;

	public float GlobalAlpha { get { return m_globalAlpha; } set { m_globalAlpha = value; } }
}
