/*
 * Deck-builder marker icon; setting Icon replaces the sprite's name.
 */
using UnityEngine;

public class CategoryMarkerIcon : MonoBehaviour
{
	[SerializeField] private UISprite m_sprite;

	public string Icon { set { m_sprite.spriteName = value; } }
}
