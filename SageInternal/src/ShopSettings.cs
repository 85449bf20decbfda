/*
 * Inspector-set configuration for the shop: one Card prefab for each kind of shop stock (buying
 * items, food and blessings, selling items, removing curses, healing wounds) plus a scale for shop
 * models, all exposed through read-only properties.
 */
using UnityEngine;

public class ShopSettings : MonoBehaviour
{
	[SerializeField]
	private Card m_buyItemsCardPrefab;

	[SerializeField]
	private Card m_sellItemsCardPrefab;

	[SerializeField]
	private Card m_removeCursesCardPrefab;

	[SerializeField]
	private Card m_healWoundsCardPrefab;

	[SerializeField]
	private Card m_buyFoodCardPrefab;

	[SerializeField]
	private Card m_buyBlessingsCardPrefab;

	/// <summary>
	/// Defaults to 0.1 unless it is overridden in the inspector.
	/// </summary>
	[SerializeField]
	private float m_shopModelScale = 0.1f;

	
	public Card BuyItemsCardPrefab { get { return m_buyItemsCardPrefab; } }
	public Card SellItemsCardPrefab { get { return m_sellItemsCardPrefab; } }
	public Card RemoveCursesCardPrefab { get { return m_removeCursesCardPrefab; } }
	public Card HealWoundsCardPrefab { get { return m_healWoundsCardPrefab; } }
	public Card BuyFoodCardPrefab { get { return m_buyFoodCardPrefab; } }
	public Card BuyBlessingsCardPrefab { get { return m_buyBlessingsCardPrefab; } }
	public float ShopModelScale { get { return m_shopModelScale; } }
}
