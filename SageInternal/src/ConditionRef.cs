/*
 * Empty marker component that Condition's RequireComponent attribute adds to every condition's
 * object.
 */
using UnityEngine;

public class ConditionRef : MonoBehaviour
{
}
