/*
 * Base for filter components. DoCheck picks either the source or the target according to m_entity
 * and hands it to the subclass's Check. The container overload takes the source from the
 * container, or uses null when there is no container. The other overload passes a null container
 * to Check.
 */
using UnityEngine;

public abstract class CombatFilter : MonoBehaviour
{
    public enum Entity
    {
        Target,
        Source
    }

    [SerializeField] private Entity m_entity;

    protected abstract bool Check(ICombatEffectContainer a_container, Targetable a_targetable);

    public bool DoCheck(ICombatEffectContainer a_container, Targetable a_target)
    {
        Targetable source = a_container != null ? a_container.Source : null;

        Targetable entity = GetEntity(source, a_target);

        return Check(a_container, entity);
    }

    public bool DoCheck(Targetable a_source, Targetable a_target)
    {
        Targetable entity = GetEntity(a_source, a_target);

        return Check(null, entity);
    }

    private Targetable GetEntity(Targetable a_source, Targetable a_target)
    {
        switch (m_entity)
        {
            case Entity.Target:
                return a_target;
            case Entity.Source:
                return a_source;
        }

        // Reached only when m_entity holds a value outside the enum, for example one produced by a
        // cast.
        throw new System.NotSupportedException();
    }
}
