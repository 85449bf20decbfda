/*
 * Changes one player stat by a whole-number percentage of its current value, rounding the change
 * down before adding it.
 */
using UnityEngine;
using Domain.Model.Data;

public class PlayerStatPercentEventResult : EncounterEventResult {
	private enum PlayerStat {
		Health,
		Gold,
		Food,
		MaxHealth
	}
	
	[SerializeField]
	private PlayerStat m_playerStat;
	
	[SerializeField]
	private int m_percentage;
	
	public override void Apply() {
		// E.g. 45 gold at 10 percent adds FloorToInt(4.5) = 4, giving 49; at -10 percent the
		// change is FloorToInt(-4.5) = -5, giving 40.
		float percent = m_percentage / 100f;
		
		switch (m_playerStat) {
		case PlayerStat.Food:
			Player.Instance.Food += Mathf.FloorToInt((float)Player.Instance.Food * percent);
			break;

		case PlayerStat.Gold:
			Player.Instance.Gold += Mathf.FloorToInt((float)Player.Instance.Gold * percent);
			break;

		case PlayerStat.Health:
			Player.Instance.Health += Mathf.FloorToInt((float)Player.Instance.Health * percent);
			break;

		case PlayerStat.MaxHealth:
			Player.Instance.MaxHealth = (ModifiableFloat)((float)Player.Instance.MaxHealth + Mathf.FloorToInt((float)Player.Instance.MaxHealth * percent));
			break;
		}

		base.Apply();
	}
	
	public override string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager) {
		return string.Empty;
	}
}
