/*
 * Stat card showing the player's gold: the counter is refreshed every frame, and each gold change
 * event spawns floating text and triggers a gain or use effect with a counter pulse.
 */
using UnityEngine;

public class GoldStatCard : StatCard
{
	public override string StatName
	{
		get
		{
			return "STAT_GOLD";
		}
	}

	public override string Stat
	{
		get
		{
			return m_player.Gold.ToString();
		}
	}

	protected override void Start()
	{
		base.Start();
		m_player.OnGoldUpdated += OnGoldChanged;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_player.OnGoldUpdated -= OnGoldChanged;
	}

	private void Update()
	{
		m_cardTemplate.Counter = m_player.Gold.ToString();
	}

	private void OnGoldChanged(int a_diff)
	{
		if (a_diff != 0)
		{
			Vector3 position = m_cardTemplate.FindAttachNode("stat").transform.position;
			FloatingText.Category category = FloatingText.Category.GoldStat;
			FloatingText floatingText = FloatingTextManager.Instance.Create(category, position);
			// Only positive changes get a plus sign, so a change of 3 reads "+3" and -2 reads
			// "-2"; a zero change is ignored entirely.
			string a_string = ((a_diff <= 0) ? string.Empty : "+");
			if (floatingText != null)
			{
				floatingText.Text = a_string + a_diff;
			}
			string a_eventName = ((a_diff <= 0) ? "gold_use" : "gold_gain");
			m_cardTemplate.EffectSet.Trigger(a_eventName, m_cardTemplate);
			m_cardTemplate.PulseCounter();
		}
	}
}
