/// <summary>
/// Card subclass with no members of its own, using every base default.
/// </summary>
public class DeathCard : Card
{
}
