/*
 * Runs its trap phases one after another in an endless loop, starting a frame after Start and
 * waiting a frame between cycles.
 */
using UnityEngine;
using System.Collections;

public class Trap : MonoBehaviour
{
	[SerializeField]
	private TrapPhase[] m_trapPhases;

	private IEnumerator Start()
	{
		yield return null;

		while(true)
		{
			foreach(TrapPhase trapPhase in m_trapPhases)
			{
				yield return StartCoroutine(trapPhase.ProcessPhase());
			}
			yield return null;
		}
	}
}
