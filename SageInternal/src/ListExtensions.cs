/*
 * In-place Fisher-Yates shuffle using Unity's random generator. Integer Range excludes its upper
 * bound, which is why h + 1 is passed.
 */
using System;
using System.Collections.Generic;

public static class ListExtensions
{
	public static void Shuffle<T>(this List<T> list)
	{
		for (int h = list.Count - 1; h > 0; --h)
		{
			int offset = UnityEngine.Random.Range(0, h + 1);

			T swap = list[offset];
			list[offset] = list[h];
			list[h] = swap;
		}
	}
}
