using UnityEngine;

/// <summary>
/// Camera prefab a level names as its default camera.
/// </summary>
public class CameraDefinition : MonoBehaviour
{
}
