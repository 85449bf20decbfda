// Stand-in for GoKit (Prime31's tween library): the ease curves a tween can follow.
public enum GoEaseType
{
	Linear,
	QuadInOut,
	CubicIn,
	QuintOut,
	QuintInOut,
	BackOut,
	Punch
}
