// Stand-in for GoKit (Prime31's tween library): one value a tween moves; the tween calls init, prepareForUse when it starts moving, then tick each frame.
using System;

public abstract class AbstractTweenProperty
{
	protected bool _isRelative;
	protected GoTween _ownerTween;
	protected Func<float, float, float, float, float> _easeFunction;

	public AbstractTweenProperty(bool a_isRelative)
	{
		_isRelative = a_isRelative;
	}

	public abstract bool validateTarget(object a_target);

	public virtual void init(GoTween a_owner)
	{
		_ownerTween = a_owner;
		_easeFunction = GoTweenUtils.easeFunctionForType(a_owner.easeType);
	}

	public abstract void prepareForUse();

	public abstract void tick(float a_totalElapsedTime);

	internal AbstractTweenProperty CopyForTween()
	{
		return (AbstractTweenProperty)MemberwiseClone();
	}
}
