// Stand-in for cInput (Roidz' key-mapping library): keeps named inputs bound to key names and named axes built from two inputs; the keys are read from the engine's Input.
using System.Collections.Generic;
using UnityEngine;

public static class cInput
{
	private static readonly Dictionary<string, string> s_keys = new Dictionary<string, string>();
	private static readonly Dictionary<string, string[]> s_axes = new Dictionary<string, string[]>();

	public static bool allowDuplicates;

	public static int length { get { return s_keys.Count; } }

	public static void Init()
	{
	}

	public static void Clear()
	{
		s_keys.Clear();
		s_axes.Clear();
	}

	public static void SetKey(string a_name, string a_key)
	{
		s_keys[a_name] = a_key;
	}

	public static void SetAxis(string a_name, string a_negative, string a_positive)
	{
		s_axes[a_name] = new string[] { a_negative, a_positive };
	}

	public static string GetText(string a_name)
	{
		string key;
		return s_keys.TryGetValue(a_name, out key) ? key : string.Empty;
	}

	public static bool GetButton(string a_name)
	{
		return s_keys.ContainsKey(a_name) && Input.GetKey(s_keys[a_name]);
	}

	public static bool GetButtonDown(string a_name)
	{
		return s_keys.ContainsKey(a_name) && Input.GetKeyDown(s_keys[a_name]);
	}

	public static float GetAxisRaw(string a_name)
	{
		string[] inputs = s_axes[a_name];
		return (GetButton(inputs[1]) ? 1f : 0f) - (GetButton(inputs[0]) ? 1f : 0f);
	}
}
