/// <summary>
/// A boss controller that adds no members of its own.
/// </summary>
public class KrakenController : BossController
{
}
