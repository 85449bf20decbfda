/*
 * Abstract component contract for animating or snapping an element between shown and hidden
 * states.
 */
using UnityEngine;

public abstract class IMenuTween : MonoBehaviour
{
    public abstract float Show(float a_delay);
    public abstract float Hide();
    public abstract void SnapShow();
    public abstract void SnapHide();

    public abstract GoTween currentTween { get; }
}
