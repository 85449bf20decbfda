/*
 * A Go tween property that animates UIPanel.alpha. prepareForUse captures the start value from the
 * panel, swapping start and end for from-tweens, and works out the difference to cover. tick eases
 * the elapsed time into 0 to 1 and writes start plus that fraction of the difference to the panel.
 */
using System;
using UnityEngine;

public class UIPanelAlphaTweenProperty : AbstractTweenProperty
{
    protected UIPanel _target;
    protected float _originalEndValue;
    protected float _startValue, _endValue, _diffValue;
    
    public UIPanelAlphaTweenProperty(float endValue, bool isRelative = false) : base(isRelative) 
    {
        _originalEndValue = endValue;
    }
    
    public override bool validateTarget(object target)
    {
        return target is UIPanel;
    }
    
    public override void init(GoTween owner)
    {
        if (owner.target is UIPanel)
            _target = (UIPanel)owner.target;
        
        base.init(owner);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        return base.Equals(obj);
    }
    
    public override void prepareForUse()
    {
        _endValue = _originalEndValue;

        // A from-tween runs from the given value back to the panel's current alpha.
        if (_ownerTween.isFrom)
        {
            _startValue = _endValue;
            _endValue =  _target.alpha;
        }
        else
            _startValue = _target.alpha;

        // In relative mode the given value is the change itself; e.g. current alpha 0.2 with 0.5
        // ends at 0.7.
        if (_isRelative && !_ownerTween.isFrom)
            _diffValue = _endValue;
        else
            _diffValue = _endValue - _startValue;
    }
    
    public override void tick(float totalElapsedTime)
    {
        // The ease maps elapsed time over the tween's duration onto 0 to 1.
        var easedTime = _easeFunction(totalElapsedTime, 0, 1, _ownerTween.duration);
        float val = _startValue + _diffValue * easedTime;
        _target.alpha = val;
    }
}
