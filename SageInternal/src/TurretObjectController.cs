/*
 * MonoBehaviour with an empty virtual reset hook for subclasses to override.
 */
using UnityEngine;

public class TurretObjectController : MonoBehaviour
{
	protected virtual void OnObjectReset()
	{
	}
}
