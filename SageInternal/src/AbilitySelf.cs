/*
 * An ability that adds nothing to the base class.
 */
using UnityEngine;

public class AbilitySelf : Ability
{
}
