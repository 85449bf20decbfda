/*
 * Stat card for the player's health: each frame it writes the rounded-up health, the max health
 * and a fill ratio to its health template, and health or max health change events spawn floating
 * text and trigger gain or loss effects. The card's art material is copied at build time, so
 * changes made through this card's material do not alter the shared one.
 */
using UnityEngine;

public class HealthStatCard : StatCard
{
	private HealthCardTemplate HealthCardTemplate
	{
		get
		{
			return m_cardTemplate as HealthCardTemplate;
		}
	}

	public override string StatName
	{
		get
		{
			return "STAT_HEALTH";
		}
	}

	public override string Stat
	{
		get
		{
			return Mathf.CeilToInt(m_player.Health).ToString();
		}
	}

	public override string StatValueString
	{
		get
		{
			// Fills the localized stat string with the displayed, rounded-up health and the
			// maximum health value.
			return UIUtils.GetString(StatName, new object[2] { Stat, m_player.MaxHealth.Value });
		}
	}

	protected override void Start()
	{
		base.Start();
		m_player.OnHealthUpdated += OnHealthChanged;
		m_player.OnMaxHealthUpdated += OnMaxHealthChanged;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_player.OnHealthUpdated -= OnHealthChanged;
		m_player.OnMaxHealthUpdated -= OnMaxHealthChanged;
	}

	public override void Build(Domain.Model.Data.CardData a_cardData, bool a_use2D)
	{
		base.Build(a_cardData, a_use2D);
		HealthCardTemplate.Art = new Material(HealthCardTemplate.Art);
	}

	private void Update()
	{
		m_cardTemplate.Counter = Mathf.CeilToInt(m_player.Health).ToString();
		HealthCardTemplate.MaxHealth = Mathf.FloorToInt(Player.Instance.MaxHealth);
		// Fill is the health fraction, e.g. 30 of 40 gives 0.75.
		HealthCardTemplate.Fill = (float)m_player.Health / (float)m_player.MaxHealth;
	}

	private void OnHealthChanged(int a_diff)
	{
		Vector3 position = m_cardTemplate.FindAttachNode("stat").transform.position;
		FloatingText.Category category = FloatingText.Category.HealthStat;
		FloatingText floatingText = FloatingTextManager.Instance.Create(category, position);
		// Floating text is created for every event, while the effects and the counter pulse need a
		// nonzero diff.
		string text = ((a_diff <= 0) ? string.Empty : "+");
		if (floatingText != null)
		{
			floatingText.Text = text + a_diff;
		}
		if (a_diff != 0)
		{
			string a_eventName = ((a_diff <= 0) ? "health_lose" : "health_gain");
			m_cardTemplate.EffectSet.Trigger(a_eventName, m_cardTemplate);
			m_cardTemplate.PulseCounter();
		}
	}

	private void OnMaxHealthChanged(int a_diff)
	{
		Vector3 position = m_cardTemplate.FindAttachNode("stat").transform.position;
		FloatingText.Category category = FloatingText.Category.HealthStat;
		FloatingText floatingText = FloatingTextManager.Instance.Create(category, position);
		string text = ((a_diff <= 0) ? string.Empty : "+");
		if (floatingText != null)
		{
			// Max health changes prefix the localized max health label and pulse the max health
			// display instead of the counter.
			floatingText.Text = UIUtils.GetString("FORTUNE_CATEGORY_MAXHEALTH") + " " + text + a_diff;
		}
		if (a_diff != 0)
		{
			string a_eventName = ((a_diff <= 0) ? "maxhealth_lose" : "maxhealth_gain");
			m_cardTemplate.EffectSet.Trigger(a_eventName, m_cardTemplate);
			HealthCardTemplate.PulseMaxHealth();
		}
	}
}
