/*
 * Pairs a Targetable with an effect mask and a reference count; the constructor starts the count
 * at one.
 */
using UnityEngine;

public struct ProxyTarget
{
	#region Fields

	public Targetable Targetable;
	public int EffectMask;
	public int ReferenceCount;

	#endregion

	#region Constructors

	public ProxyTarget( Targetable a_targetable, int a_effectMask )
	{
		Targetable = a_targetable;
		EffectMask = a_effectMask;
		ReferenceCount = 1;
	}

	#endregion
}
