/*
 * Each frame, scales this object by the 3D UI camera's world scale.
 */
using UnityEngine;

public class GameCardContainer : MonoBehaviour {
    private Vector3 m_scale;
    
	void Start () {
        // Kept as the base so repeated frames never compound the scaling.
        m_scale = transform.localScale;
	}

    void Update() {
        if ( UIManager.Instance == null ) {
            return;
        }

        Vector3 newScale = UIManager.Instance.Camera3D.transform.lossyScale;
        transform.localScale = new Vector3( m_scale.x * newScale.x, m_scale.y * newScale.y, m_scale.z * newScale.z );
    }
}
