using UnityEngine;

/// <summary>
/// Camera zone placed in a level; a spawn set lists the zones that are active with it.
/// </summary>
public class CameraZone : MonoBehaviour
{
}
