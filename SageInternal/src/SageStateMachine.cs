/*
 * Delegate signatures: one applies movement and returns a bool result, and the others handle state
 * entry, exit and timed update.
 */
using UnityEngine;

public delegate bool SageApplyMovementDelegate(Vector3 movementAmount, Vector3 rotationAmount, GameObject movementTarget);
public delegate void SageStateEnteredDelegate();
public delegate void SageStateExitedDelegate();
public delegate void SageStateUpdatedDelegate(float deltaTime);
