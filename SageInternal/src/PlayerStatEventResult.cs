/*
 * Sets a player resource to the result of one arithmetic operation on two player variables. Both
 * variables are resolved through the player and combined by DoOperation. The result replaces the
 * resource's value rather than adding to it.
 */
using UnityEngine;
using Domain.Model.Data;

public class PlayerStatEventResult : EncounterEventResult {
	public enum PlayerResourceEnum {
		Health,
		Gold,
		Food,
		MaxHealth
	}
	
	public enum OperatorEnum {
		Add,
		Subtract,
		Divide,
		Multiply
	}
	
	[SerializeField]
	private PlayerResourceEnum m_playerResource;
	
	[SerializeField]
	private OperatorEnum m_operator;

	[SerializeField]
	private Player.Variable m_variable1 = new Player.Variable();
	
	[SerializeField]
	private Player.Variable m_variable2 = new Player.Variable();

	public PlayerResourceEnum PlayerResource {
		get { return m_playerResource; }
		set { m_playerResource = value; }
	}
	
	public Player.Variable Variable1 {
		get { return m_variable1; }
		set { m_variable1 = value; }
	}
	
	public OperatorEnum Operator {
		get { return m_operator; }
		set { m_operator = value; }
	}
	
	public Player.Variable Variable2 {
		get { return m_variable2; }
		set { m_variable2 = value; }
	}

	public override void Apply() {
		Player player = Player.Instance;
		
		float var1 = player.GetVariableValue(m_variable1);
		float var2 = player.GetVariableValue(m_variable2);
		
		// E.g. variables resolving to 10 and 4 with Subtract give 6, which becomes the new value.
		float val = DoOperation(m_operator, var1, var2);
		
		switch (m_playerResource) {
		case PlayerResourceEnum.Food:
			// Food and Gold are truncated toward zero by the int cast; e.g. 7.9 becomes 7 and -2.5
			// becomes -2.
			player.Food = (int)val;
			break;
			
		case PlayerResourceEnum.Gold:
			player.Gold = (int)val;
			break;
			
		case PlayerResourceEnum.Health:
			player.Health = val;
			break;
			
		case PlayerResourceEnum.MaxHealth:
			player.MaxHealth = (ModifiableFloat)val;
			break;
		}

		base.Apply();
	}
	
	public override string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager) {
		return string.Empty;
	}

	private float DoOperation(OperatorEnum a_operator, float a_var1, float a_var2) {
		switch (a_operator) {
		case OperatorEnum.Add:
			return a_var1 + a_var2;
			
		case OperatorEnum.Subtract:
			return a_var1 - a_var2;
			
		case OperatorEnum.Divide:
			return a_var1 / a_var2;
			
		case OperatorEnum.Multiply:
			return a_var1 * a_var2;
		}
		
		// Reached only for operator values outside the enum, and yields 0.
		return 0f;
	}
}
