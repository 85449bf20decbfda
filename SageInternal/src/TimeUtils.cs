/*
 * Coroutine helper that yields each frame until a_seconds have passed on Game.RealTime.
 */
using UnityEngine;
using System.Collections;

public class TimeUtils : MonoBehaviour
{
    public static IEnumerator WaitTimeScaleIndependant(float a_seconds)
    {
        float time = Game.RealTime;
        while (Game.RealTime - time < a_seconds)
        {
            yield return null;
        }
    }

}
