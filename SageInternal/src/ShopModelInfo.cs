/*
 * Read-only inspector data naming a Model to show in the shop and the Euler angles to show it at.
 */
using UnityEngine;

public class ShopModelInfo : MonoBehaviour
{
	[SerializeField]
	private Model m_shopModelSource;

	[SerializeField]
	private Vector3 m_shopModelEulerAngles;
	
	public Model ShopModelSource
	{
		get { return m_shopModelSource; }
	}

	public Vector3 ShopModelEulerAngles 
	{
		get { return m_shopModelEulerAngles; }
	}
}
