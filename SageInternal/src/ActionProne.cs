using UnityEngine;

//=================================================================================================
public class ActionProne : ActionDisabled
{
	//-----------------------------------------------------------------------------------
	// Types:
	//-----------------------------------------------------------------------------------

	//-----------------------------------------------------------------------------------
	// Data:
	//-----------------------------------------------------------------------------------

	//-----------------------------------------------------------------------------------
	// Protected:
	//-----------------------------------------------------------------------------------
	/// The name of the effect used for start
	protected override string StartEffect
	{
		get
		{
			return "prone_start";
		}
	}

	/// The name of the effect used for stop
	protected override string StopEffect
	{
		get
		{
			return "prone_stop";
		}
	}

	//-----------------------------------------------------------------------------------
	public override bool Process()
	{
		// Past this point the base has not refused the action this frame.
		if(!base.Process())
		{
			return false;
		}

		// Note: The CombatManager may want to customize the behavior for specific
		// combatants.
		// In particular: since the player has a special movement affordance & animation to
		// react to prone, we don't need them here, and don't want to limit the prone effect

		// Adjust duration
		if(!IsCompleting && Targetable.Team != TeamType.Player)
		{
			Controller controller = Controller;
			Disabled props = controller.Prone.Value;
			float duration	= CombatManager.Instance.GetProneModifier(props.Time);
			// A modifier of exactly 1 leaves Prone untouched; e.g. 0.5 turns a 4 s duration into 2
			// s while keeping Time and Locked.
			if(duration != 1.0f)
			{
				controller.Prone = new Disabled
				{
					Time			= props.Time,
					Duration		= props.Duration * duration,
                    Locked          = props.Locked
				};
			}
		}

		return true;
	}
}
