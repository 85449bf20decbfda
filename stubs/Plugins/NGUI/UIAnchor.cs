// Stand-in for NGUI (Tasharen's UI library): anchors a transform to a screen edge; with no screen to lay out, it leaves the transform where it is.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public void Awake()
	{
	}

	public void Start()
	{
	}
}
