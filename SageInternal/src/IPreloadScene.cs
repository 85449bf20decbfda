/// <summary>
/// Contract for an object that names a target Scene.
/// </summary>
public interface IPreloadScene
{
    Scene TargetScene { get; }
}
