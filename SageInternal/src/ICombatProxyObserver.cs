/// <summary>
/// Callbacks for listening to a CombatProxy becoming engaged or disengaged.
/// </summary>
public interface ICombatProxyObserver
{
    void OnProxyEngaged(CombatProxy a_proxy);
    void OnProxyDisengaged(CombatProxy a_proxy);
}
