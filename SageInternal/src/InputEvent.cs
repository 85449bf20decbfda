/*
 * Serializable record that pairs an input button with a TimeSince value.
 */
using System;
using UnityEngine;

[Serializable]
public class InputEvent
{
    //------------
    public InputButton Button;
    public float TimeSince;
}
