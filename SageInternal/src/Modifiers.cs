using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns the player's blessing and curse data into modifier instances parented under this object.
/// </summary>
public class Modifiers : MonoBehaviour
{
	[System.Serializable]
	public class Data
	{
		public List<Modifier.Data> Blessings = new List<Modifier.Data>();
		public List<Modifier.Data> Curses = new List<Modifier.Data>();

		public void CopyFrom(Data a_data)
		{
			Blessings = new List<Modifier.Data>(a_data.Blessings);
			Curses = new List<Modifier.Data>(a_data.Curses);
		}
	}

	public void CreateBlessings()
	{
		Create(Player.Instance.ModifiersData.Blessings);
	}

	public void CreateCurses()
	{
		Create(Player.Instance.ModifiersData.Curses);
	}

	private void Create(List<Modifier.Data> a_data)
	{
		foreach (Modifier.Data data in a_data)
		{
			Modifier modifier = ObjectUtils.Instantiate<Modifier>(data.Prefab, transform);
			modifier.Card = data.Card;
		}
	}

	/// <summary>
	/// The card's type picks the list; adding the same card twice adds it twice.
	/// </summary>
	public static void Add(Modifiers.Data a_data, ModifierCard a_card)
	{
		GetList(a_data, a_card).Add(new Modifier.Data { Prefab = a_card.ModiferPrefab, Card = a_card });
	}

	/// <summary>
	/// Removes only the first entry holding this exact card.
	/// </summary>
	public static void Remove(Modifiers.Data a_data, ModifierCard a_card)
	{
		List<Modifier.Data> list = GetList(a_data, a_card);
		int index = list.FindIndex(d => d.Card == a_card);
		if (index >= 0)
		{
			list.RemoveAt(index);
		}
	}

	private static List<Modifier.Data> GetList(Modifiers.Data a_data, ModifierCard a_card)
	{
		return (a_card.Type == ModifierCard.ModifierType.Blessing) ? a_data.Blessings : a_data.Curses;
	}
}
