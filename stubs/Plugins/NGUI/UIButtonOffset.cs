// Stand-in for NGUI (Tasharen's UI library): offsets a button on hover and press, which never happen here.
using UnityEngine;

public class UIButtonOffset : MonoBehaviour
{
	public void Start()
	{
	}
}
