/*
 * Two serializable suffix strings, one for hits and one for parries.
 */
using System;

[Serializable]
public class CombatSourceInfo
{
    public string HitEffectSuffix;
    public string ParryEffectSuffix;
}
