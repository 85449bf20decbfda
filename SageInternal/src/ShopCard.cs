/*
 * Card type that only carries a serialized shop stock entry and adds no behavior.
 */
using UnityEngine;

public class ShopCard : Card
{
	[SerializeField]
	private Shop.Stock m_shopStock;
}
