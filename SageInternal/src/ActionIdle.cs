/// <summary>
/// Looks up the actor's Controller and animator, adding no behavior.
/// </summary>
public class ActionIdle : Action
{
	private Controller Controller => base.Actor.GetComponent<Controller>();

	private SageController Animator => Controller.Animator;
}
