/*
 * Links a collider back to its Targetable and makes the collider solid on Awake.
 */
using UnityEngine;

public class TargetableShape : MonoBehaviour
{
	public Targetable targetable;

	void Awake()
	{
		collider.isTrigger = false;
	}
}
