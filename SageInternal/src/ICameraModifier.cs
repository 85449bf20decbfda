/*
 * Contract for an object that adjusts the camera Transform passed to Apply.
 */
using UnityEngine;

public interface ICameraModifier
{
    void Apply(Transform a_transform);
}
