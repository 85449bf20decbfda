/*
 * Edit-mode component holding only serialized gizmo settings: colour, alphas, facing line and
 * collider options. No behaviour is defined here.
 */
using UnityEngine;
 
[ExecuteInEditMode]
public class GizmoBox : MonoBehaviour
{
    public float defaultAlpha = 0.2f;
    public float selectedAlpha = 0.4f;
    public Color color;

	public bool showFacing = true;
	public float facingLineSize = 1f;
    public bool useLocalCollider = false;

	public Transform prefabWithBoxCollider = null;

	public bool resizeLocalCollider = false;
}
