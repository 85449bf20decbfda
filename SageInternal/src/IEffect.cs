/// <summary>
/// Contract for an effect fired by a named event against a given Model.
/// </summary>
public interface IEffect
{
    void Trigger(string a_event, Model a_model);
}
