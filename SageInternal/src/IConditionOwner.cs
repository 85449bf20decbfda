/// <summary>
/// Marks an object that owns conditions; a Condition finds its owner above its parent.
/// </summary>
public interface IConditionOwner
{
}
