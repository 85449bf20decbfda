/*
 * Contract for a transition that can be skipped and supplies its own coroutine for timed waits.
 */
using System.Collections;

public interface ITransition
{
    bool Skip { get; }
    IEnumerator WaitForSeconds(float a_time);
}
