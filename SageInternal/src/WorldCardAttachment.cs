/*
 * Keeps this object's offset from its parent constant in world units by dividing the local
 * position cached in Start by the parent's lossyScale every frame. For example, cached (1,2,0)
 * under a parent scaled by 2 becomes (0.5,1,0).
 */
using UnityEngine;

public class WorldCardAttachment : MonoBehaviour
{
	private Vector3 m_cachedLocalPosition;
	
	private void Start()
	{
		m_cachedLocalPosition = transform.localPosition;
		UpdateLocalPosition();
	}

	private void Update()
	{
		UpdateLocalPosition();
	}

    private void UpdateLocalPosition()
    {
        Vector3 localPosition = m_cachedLocalPosition;
        Vector3 parentScale = transform.parent.lossyScale;
        transform.localPosition = new Vector3(localPosition.x * (1f / parentScale.x), localPosition.y * (1f / parentScale.y), localPosition.z * (1f / parentScale.z));
    }
}
