/*
 * Exposes a serialized Model reference, read-only at runtime.
 */
using UnityEngine;

public class ModelProxy : MonoBehaviour {
	[SerializeField]
	private Model m_model;

	public Model Model
	{
		get { return m_model; }
	}
}
