/// <summary>
/// Lets an action report one read-only flag, IsPolite, to whoever queries it.
/// </summary>
public interface IActionAICombat
{
    bool IsPolite { get; }
}
