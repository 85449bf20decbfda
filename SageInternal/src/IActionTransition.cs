/// <summary>
/// Contract for an action reporting whether it may transition and whether it has passed its point
/// of no return.
/// </summary>
public interface IActionTransition
{
    bool CanTransition { get; }
    bool HasReachedPointOfNoReturn { get; }
}
