using UnityEngine;

/// <summary>
/// Action for being stunned.
/// </summary>
#if UNITY_EDITOR
[AddComponentMenu("Bluefen Studio/Action/AI/Disable/Stunned")]
#endif
public class ActionStunned : ActionDisabled
{
	protected override string StartEffect { get { return "stunned_start"; } }
	protected override string StopEffect { get { return "stunned_stop"; } }
}
