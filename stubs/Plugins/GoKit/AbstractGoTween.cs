// Stand-in for GoKit (Prime31's tween library): the base of every tween, as completion handlers receive it.
public abstract class AbstractGoTween
{
}
