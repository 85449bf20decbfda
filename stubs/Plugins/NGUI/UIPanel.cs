// Stand-in for NGUI (Tasharen's UI library): a panel of widgets; keeps its alpha, depth and clipping, and draws nothing.
using UnityEngine;

/// <summary>
/// Keeps its values only. ParentHasChanged and SetDirty have empty bodies, and nothing is redrawn.
/// </summary>
public class UIPanel : MonoBehaviour
{
	[SerializeField] private float m_alpha = 1f;
	[SerializeField] private int m_depth;
	[SerializeField] private UIDrawCall.Clipping m_clipping = UIDrawCall.Clipping.None;
	[SerializeField] private Vector4 m_baseClipRegion;
	[SerializeField] private Vector2 m_clipOffset;
	[SerializeField] private Vector2 m_clipSoftness;

	public float alpha { get { return m_alpha; } set { m_alpha = value; } }
	public int depth { get { return m_depth; } set { m_depth = value; } }
	public UIDrawCall.Clipping clipping { get { return m_clipping; } set { m_clipping = value; } }
	public Vector4 baseClipRegion { get { return m_baseClipRegion; } set { m_baseClipRegion = value; } }
	public Vector2 clipOffset { get { return m_clipOffset; } set { m_clipOffset = value; } }
	public Vector2 clipSoftness { get { return m_clipSoftness; } set { m_clipSoftness = value; } }

	public void ParentHasChanged()
	{
	}

	public void SetDirty()
	{
	}
}
