// Stand-in for NGUI (Tasharen's UI library): a texture widget; keeps its material and texture. Nothing is drawn, so it has no draw call.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] private Material m_material;
	[SerializeField] private Texture m_mainTexture;
	private UIDrawCall m_drawCall;

	public Material material { get { return m_material; } set { m_material = value; } }
	public Texture mainTexture { get { return m_mainTexture; } set { m_mainTexture = value; } }
	public UIDrawCall drawCall { get { return m_drawCall; } }
}
