/*
 * Editor-only assertion helpers. The Conditional attribute removes calls from builds without
 * UNITY_EDITOR, so their arguments are not evaluated there.
 */
using System;
using System.Diagnostics;
using UnityEngine;

public static class DebugUtils
{
	[Conditional("UNITY_EDITOR")]
	public static void Assert(bool a_conditional)
	{
		// NO OP
	}

	[Conditional("UNITY_EDITOR")]
	public static void Assert(bool a_conditional, UnityEngine.Object a_context)
	{
		// NO OP
	}
	
	[Conditional("UNITY_EDITOR")]
	public static void Assert(bool a_conditional, object a_message)
	{
		// NO OP
	}

	[Conditional("UNITY_EDITOR")]
	public static void Assert(bool a_conditional, object a_message, UnityEngine.Object a_context)
	{
		if (a_conditional == false)
		{
			if (a_message != null)
			{
				UnityEngine.Debug.LogError("[ASSERT] " + a_message, a_context);
			}
			else
			{
				UnityEngine.Debug.LogError("[ASSERT]", a_context);
			}

			// Pauses the editor after logging the failed assertion.
			UnityEngine.Debug.Break();
		}
	}

}
