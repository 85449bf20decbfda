/*
 * Scene component exposing editor-assigned beacon transforms through a static Instance, which
 * Awake points at this object and OnDestroy sets back to null.
 */
using UnityEngine;

public class ReaperDescriptor : MonoBehaviour
{
	private static ReaperDescriptor m_instance;

	[SerializeField] private Transform[] m_beaconLocations;

	public static ReaperDescriptor Instance { get { return m_instance; } }
	public Transform[] BeaconLocations { get { return m_beaconLocations; } }

	private void Awake()
	{
		m_instance = this;
	}

	private void OnDestroy()
	{
		m_instance = null;
	}
}
