/// <summary>
/// Contract for parrying actions: optional parry time, counter flag, counter start and cancel.
/// </summary>
public interface IActionParry
{
    float? ParryTime { get; }

    bool CanCounter { get; }

    void Counter(bool a_pause);
    void CounterCancel();
}
