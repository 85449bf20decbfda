/*
 * Base for UI tweens that show or hide either animated or instantly, and expose autoShow.
 */
using UnityEngine;

public abstract class IUITween : MonoBehaviour
{
	public abstract float Show();
	public abstract float Hide();

	public abstract void SnapShow();
	public abstract void SnapHide();

	public abstract bool autoShow { get; }
}
