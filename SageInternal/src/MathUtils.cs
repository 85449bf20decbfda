/*
 * Maths helpers, currently a power-set builder over an array.
 */
using UnityEngine;
using Domain;
 
public class MathUtils
{
	public MathUtils()
	{
	}

	/// <summary>
	/// Subset k holds seq[i] exactly when bit i of k is set. For example, {a,b} gives [], [a], [b],
	/// [a,b]. The outer array has 1 &lt;&lt; n entries, so n must stay below 31.
	/// </summary>
	public static T[][] FastPowerSet<T>(T[] seq)
	{
		var powerSet = new T[1 << seq.Length][];
		powerSet[0] = new T[0]; // starting only with empty set

		for (int i = 0; i < seq.Length; i++)
		{
			var cur = seq[i];
			int count = 1 << i; // doubling list each time
			for (var j = 0; j < count; j++)
			{
				var source = powerSet[j];
				var destination = powerSet[count + j] = new T[source.Length + 1];
				for (int q = 0; q < source.Length; q++)
					destination[q] = source[q];
				destination[source.Length] = cur;
			}
		}
		return powerSet;
	}
}
