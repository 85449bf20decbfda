/*
 * Contract for a carrier of combat effects: their source, model, effect set, category, stage and
 * whether they can be blocked or intercepted.
 */
using UnityEngine;

using System.Collections.Generic;

public interface ICombatEffectContainer
{
    Targetable Source { get; }
    Model Model { get; }
    EffectSet EffectSet { get; }

    IEnumerable<CombatEffect> CombatEffects { get; }

    CombatSourceInfo CombatSourceInfo { get; }
    CombatCategory Category { get; }
    CombatStage Stage { get; }
    bool IsBlockable { get; }
    bool IsInterceptable { get; }
}
