/// <summary>
/// Contract that lets a singleton type report whether an instance currently exists.
/// </summary>
public interface IGlobalSingleton
{
    bool HasInstance { get; }
}
