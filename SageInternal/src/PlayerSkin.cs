/*
 * Holds the player's body, gloves and helm renderers. Assigning a replacement through Body, Gloves
 * or Helm hides the matching original.
 */
using UnityEngine;

public class PlayerSkin : MonoBehaviour {

	[SerializeField]
	private SkinnedMeshRenderer m_body;

	[SerializeField]
	private SkinnedMeshRenderer m_gloves;

	[SerializeField]
	private MeshRenderer m_helm;

	public PlayerSkinReplacement Body { set { SetReplacement(m_body, value); } }
	public PlayerSkinReplacement Gloves { set { SetReplacement(m_gloves, value); } }
	public PlayerSkinReplacement Helm { set { SetReplacement(m_helm, value); } }

	/// <summary>
	/// The original's object is disabled first. When both the old and the new renderer are skinned,
	/// the new one takes the old local bounds and the old layer across its hierarchy, so its
	/// culling and layer-based rendering match the original.
	/// </summary>
	private static void SetReplacement(Renderer a_renderer, PlayerSkinReplacement a_replacement)
	{
		a_renderer.gameObject.SetActive(false);

		// Update new skinned mesh renderer's bounds
		SkinnedMeshRenderer oldRenderer = a_renderer as SkinnedMeshRenderer;
		SkinnedMeshRenderer newRenderer = a_replacement.renderer as SkinnedMeshRenderer;
		if (oldRenderer != null && newRenderer != null)
		{
			newRenderer.localBounds = oldRenderer.localBounds;

            ObjectUtils.SetLayerRecursively(newRenderer.gameObject, oldRenderer.gameObject.layer);
		}
	}
}
