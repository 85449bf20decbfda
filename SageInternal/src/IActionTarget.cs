/*
 * Contract for an action that exposes the Targetable it is aimed at.
 */
using UnityEngine;

public interface IActionTarget
{
    Targetable Target { get; }
}
