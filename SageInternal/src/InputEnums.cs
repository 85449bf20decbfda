/*
 * Names input buttons and axes, each ending in Count, which equals the number of members before
 * it, plus a card add/remove interface.
 */
using UnityEngine;

using InControl;

using System.Collections.Generic;

public enum InputButton
{
    Attack = 0,
    Stun,
    Weapon,
    Artifact,
    Prone,
    Counter,
    Dodge,

    Count
}

public enum InputAxis
{
    Move = 0,

    Count
}

public interface IRemoveEquipment
{
    List<Card> RemovedCards { get; }
    List<Card> AddedCards { get; }
}
