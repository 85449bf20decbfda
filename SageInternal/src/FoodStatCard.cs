/*
 * Stat card showing the player's food: the counter is refreshed every frame, and each food change
 * event spawns floating text and triggers a gain or use effect with a counter pulse.
 */
using UnityEngine;

public class FoodStatCard : StatCard
{
	public override string StatName
	{
		get
		{
			return "STAT_FOOD";
		}
	}

	public override string Stat
	{
		get
		{
			return m_player.Food.ToString();
		}
	}

	protected override void Start()
	{
		base.Start();
		m_player.OnFoodUpdated += OnFoodChanged;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_player.OnFoodUpdated -= OnFoodChanged;
	}

	private void Update()
	{
		m_cardTemplate.Counter = m_player.Food.ToString();
	}

	private void OnFoodChanged(int a_diff)
	{
		if (a_diff != 0)
		{
			Vector3 position = m_cardTemplate.FindAttachNode("stat").transform.position;
			FloatingText.Category category = FloatingText.Category.FoodStat;
			FloatingText floatingText = FloatingTextManager.Instance.Create(category, position);
			// Only positive changes get a plus sign, so a change of 3 reads "+3" and -2 reads
			// "-2"; a zero change is ignored entirely.
			string a_string = ((a_diff <= 0) ? string.Empty : "+");
			if (floatingText != null)
			{
				floatingText.Text = a_string + a_diff;
			}
			string a_eventName = ((a_diff <= 0) ? "food_use" : "food_gain");
			m_cardTemplate.EffectSet.Trigger(a_eventName, m_cardTemplate);
			m_cardTemplate.PulseCounter();
		}
	}
}
