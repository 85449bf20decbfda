// Stand-in for GoKit (Prime31's tween library): which clock a tween steps on.
public enum GoUpdateType
{
	Update,
	TimeScaleIndependentUpdate
}
