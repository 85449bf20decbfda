/*
 * Every frame, also in edit mode, places this object relative to the target using its pose in
 * camera space. Init must supply both transforms before LateUpdate runs. Done, also called on
 * destroy, resets the object to the origin.
 */
using UnityEngine;
using Domain.Model;

[ExecuteInEditMode]
public class UICameraAlignment : MonoBehaviour 
{
	private Transform m_camera;
	private Transform m_target;

	private void LateUpdate()
	{
		Matrix4x4 m = (transform.worldToLocalMatrix * m_camera.localToWorldMatrix).inverse;
		Vector3 s = new Vector3(1/m.GetColumn(0).magnitude, 1/m.GetColumn(1).magnitude, 1/m.GetColumn(2).magnitude);
		Matrix4x4 x = m_target.localToWorldMatrix * Matrix4x4.Scale(s) * m;
		Vector3 pos = x.GetColumn(3);
		transform.position = pos;
		// The rotation is rebuilt from the forward and up columns, so any scale left in x stays
		// out of it.
		transform.rotation = Quaternion.LookRotation(x.GetColumn(2), x.GetColumn(1));
	}
	
	private void OnDestroy()
	{
		Done();
	}
	
	public void Init(Transform a_camera, Transform a_target)
	{
		m_camera = a_camera;
		m_target = a_target;
	}
	
	public void Done()
	{
		if(transform)
		{
			transform.position = Vector3.zero;
			transform.rotation = Quaternion.identity;
		}
	}
}
