/*
 * Scene singleton for a shop visit: Awake registers the instance and OnDestroy clears it. Init
 * ignores its data argument and only initialises the Shop singleton. Complete calls the completion
 * callback if one is set, except in a dev run, where it switches straight to GameState_Level_Out.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopEncounter : MonoBehaviour
{
	[System.Serializable]
	public class Data
	{
		public float CostMultiplier;
		public List<Shop.Stock> Stock;

		public List<Card> BuyItems;
		public List<Card> HealWounds;
		public List<Card> BuyFood;
		public List<Card> BuyBlessings;
	}

	public delegate void ShopEncounterDelegate();
	private static ShopEncounter m_instance;
	private ShopEncounterDelegate m_onShopEncounterCompleted;

	private bool m_hasSentComplete = false;

	public static ShopEncounter Instance
	{
		get { return m_instance; }
	}

	public ShopEncounterDelegate OnShopEncounterCompleted
	{
		get { return m_onShopEncounterCompleted; }
		set { m_onShopEncounterCompleted = value; }
	}

	private void Awake()
	{
		m_instance = this;
	}

	private void OnDestroy()
	{
		m_instance = null;
	}

	public void Init(ShopEncounter.Data a_data)
	{
		Shop.Instance.Init();
	}

	public void Complete()
	{
			// In a dev run the callback is never called, even when one is set.
			if( !Game.IsDevRun )
			{
				if(m_onShopEncounterCompleted != null)
				{
					m_onShopEncounterCompleted();
				}
			}else{
				Game.Instance.SetActiveGameState<GameState_Level_Out>();
			}
	}
}
