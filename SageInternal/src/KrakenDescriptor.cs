/*
 * Scene singleton that holds the Kraken arena's locations for tentacle slaps, tsunamis and
 * summons, reachable through Instance between Awake and OnDestroy.
 */
using UnityEngine;

public class KrakenDescriptor : MonoBehaviour
{
    [SerializeField]
    private Transform[] m_tentacleSlapLocations;
    [SerializeField]
    private Transform[] m_tsunamiLocations;
    [SerializeField]
    private Transform[] m_summonLocations;

    private static KrakenDescriptor m_instance;

    public static KrakenDescriptor Instance { get { return m_instance; } }
    public Transform[] TentacleSlapLocations { get { return m_tentacleSlapLocations; } }
    public Transform[] TsunamiLocations { get { return m_tsunamiLocations; } }
    public Transform[] SummonLocations { get { return m_summonLocations; } }

    private void Awake()
    {
        m_instance = this;
    }

    /// <summary>
    /// Runs for any destroyed descriptor, so Instance is cleared even if another descriptor woke
    /// later.
    /// </summary>
    private void OnDestroy()
    {
        m_instance = null;
    }
}
