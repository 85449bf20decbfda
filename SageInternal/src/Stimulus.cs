using System;
using UnityEngine;

[Serializable]
public abstract class Stimulus
{
    // Returns the priority of this stimulus.
    // The higher the number, the more important it is.
    public virtual int Priority
    {
        get
        {
            // The baseline that subclasses adjust relative to; StimulusDeath gives 100.
            return 50;
        }
    }

    protected Stimulus()
    {
    }
}
