/// <summary>
/// Contract for an action that exposes a boolean Result.
/// </summary>
public interface IActionResult
{
    bool Result { get; }
}
