/*
 * Raises OnNoise with itself when a collider belonging to a player-team Targetable enters this
 * trigger; other colliders are ignored.
 */
using UnityEngine;

public class HermitNoiseTrigger : MonoBehaviour
{
    public delegate void NoiseDelegate(HermitNoiseTrigger a_trigger);

    private HermitNoiseTrigger.NoiseDelegate m_onNoise;

    public HermitNoiseTrigger.NoiseDelegate OnNoise
    {
        get
        {
            return m_onNoise;
        }
        set
        {
            m_onNoise = value;
        }
    }

    /// <summary>
    /// Each entering collider raises the noise again, with no cooldown.
    /// </summary>
    private void OnTriggerEnter(Collider a_collider)
    {
        Targetable targetable = TargetUtils.GetTargetable(a_collider);
        if (targetable != null && targetable.Team == TeamType.Player)
        {
            if (m_onNoise != null)
            {
                m_onNoise(this);
            }
        }
    }
}
