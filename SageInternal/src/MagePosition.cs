/*
 * Two-value enum for a left or right mage position.
 */
using UnityEngine;

public enum MagePosition
{
    Left = 0,
    Right = 1
}
