/*
 * Owns a set of three beams. On engage it reads mage positions from the action that contains its
 * effect and spawns a centre beam and two side beams as children, each side beam shifted sideways
 * by half the beam spacing. Beams report trigger contacts to Apply, which applies effects only to
 * valid targets and tells the beam whether to expire. Each beam removes itself when it disengages,
 * and the proxy disengages when its list becomes empty.
 */
using UnityEngine;

using System.Collections.Generic;

public class CombatProxyMageBeams : CombatProxy
{
    [SerializeField]
    private CombatProxyMageBeam m_beamPrefab;

    [SerializeField]
    float m_beamLife = 5.0f;

    /// <summary>
    /// The beams still alive; RemoveBeam disengages this proxy when the list becomes empty.
    /// </summary>
    List<CombatProxyMageBeam> m_beams = new List<CombatProxyMageBeam>();

    public void RemoveBeam(CombatProxyMageBeam a_beam)
    {
        m_beams.Remove(a_beam);
        if (m_beams.Count == 0)
        {
            Disengage();
        }
    }

    /// <summary>
    /// Returns true only when effects were applied; the calling beam then expires.
    /// </summary>
    public bool Apply(Targetable a_target)
    {
        if (IsTarget(a_target))
        {
            ApplyEffects(new CombatTarget(a_target), transform);
            return true;
        }
        return false;
    }

    protected override void OnEngage()
    {
        ActionSelfMagePrimary primary = Effect.Container as ActionSelfMagePrimary;
        if (primary != null)
        {
            float life = m_beamLife;
            float growTime = primary.BeamGrowTime;
            CreateBeams(primary.CentroidPosition, primary.SecondaryPositionL, primary.SecondaryPositionR, true, true, life, growTime);
        }
        else
        { 
            ActionSelfMageSecondary secondary = Effect.Container as ActionSelfMageSecondary;
            if (secondary != null)
            {
                float growTime = secondary.BeamGrowTime;
                // Secondary beams live for the configured life minus their grow time; for example,
                // 5 − 1.5 gives 3.5 s.
                float life = m_beamLife - growTime;
                switch (secondary.Position)
                {
                    case MagePosition.Left:
                        CreateBeams(secondary.CentroidPosition, secondary.OtherSecondaryPosition, secondary.PrimaryPosition, true, false, life, growTime);
                        break;
                    case MagePosition.Right:
                        CreateBeams(secondary.CentroidPosition, secondary.PrimaryPosition, secondary.OtherSecondaryPosition, false, false, life, growTime);
                        break;
                    default:
                        // Any other position throws, as does any other container type below.
                        throw new System.NotSupportedException();
                }
            }
            else
            {
                throw new System.NotSupportedException();
            }
        }
    }

    private void CreateBeams(Vector3 a_center, Vector3 a_left, Vector3 a_right, bool a_leftOutside, bool a_rightOutside, float a_life, float a_growTime)
    {
        // The offset is in each beam's local frame, so negative means the beam's own left. Each
        // flag chooses whether that side beam shifts outward or inward.
        Vector3 sideOff = Vector3.right * (m_beamPrefab.Spacing * 0.5f);

        m_beams.Add(CreateBeam(a_center, Vector3.zero, a_life, a_growTime));
        m_beams.Add(CreateBeam(a_left, a_leftOutside ? -sideOff : sideOff, a_life, a_growTime));
        m_beams.Add(CreateBeam(a_right, a_rightOutside ? sideOff : -sideOff, a_life, a_growTime));
    }

    private CombatProxyMageBeam CreateBeam(Vector3 a_target, Vector3 a_offset, float a_life, float a_growTime)
    {
        Vector3 toTarget = a_target - transform.position;
        float distance = toTarget.magnitude;
        Quaternion rotation = Quaternion.LookRotation(toTarget/distance);

        // The offset is rotated by the beam's facing, so the sideways shift is relative to the
        // beam's own direction.
        CombatProxyMageBeam beam = ObjectUtils.Instantiate(m_beamPrefab, transform, transform.position + (rotation * a_offset), rotation);
        // The beam gets its endpoint in local space, straight ahead at the world distance to the
        // target.
        beam.Engage(this, Vector3.forward * distance, a_life, a_growTime);
        return beam;
    }
}
