/*
 * Scene singleton that exposes, through Instance, the Hermit arena's noise breakables and noise
 * triggers and its bomb retreat and engage points.
 */
using UnityEngine;

public class HermitDescriptor : MonoBehaviour
{
    [SerializeField]
    private HermitNoiseBreakable[] m_noiseBreakables;
    [SerializeField]
    private HermitNoiseTrigger[] m_noiseTriggers;
    [SerializeField]
    private Transform m_bombRetreat;
    [SerializeField]
    private Transform m_bombEngage;

    private static HermitDescriptor m_instance;

    public static HermitDescriptor Instance { get { return m_instance; } }
    public HermitNoiseBreakable[] NoiseBreakables { get { return m_noiseBreakables; } }
    public HermitNoiseTrigger[] NoiseTriggers { get { return m_noiseTriggers; } }
    public Transform BombRetreat { get { return m_bombRetreat; } }
    public Transform BombEngage { get { return m_bombEngage; } }

    private void Awake()
    {
        m_instance = this;
    }

    /// <summary>
    /// Runs for any destroyed descriptor, while Instance holds whichever descriptor woke last.
    /// </summary>
    private void OnDestroy()
    {
        m_instance = null;
    }
}
