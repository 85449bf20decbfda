/// <summary>
/// Contract for an object that answers a yes-or-no test through Check.
/// </summary>
public interface IActionCondition
{
    bool Check();
}
