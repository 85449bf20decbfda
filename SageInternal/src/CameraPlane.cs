using UnityEngine;

/// <summary>
/// Camera plane placed in a level; a spawn set lists the planes that are active with it.
/// </summary>
public class CameraPlane : MonoBehaviour
{
}
