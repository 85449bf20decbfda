// Stand-in for GoKit (Prime31's tween library): where a tween is in its life.
public enum GoTweenState
{
	Running,
	Complete,
	Destroyed
}
