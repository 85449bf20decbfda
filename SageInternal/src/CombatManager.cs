/*
 * Holds battle-wide combat settings and shared state behind a singleton Instance. Serialized hit
 * slowdowns, melee time dilation and three armour presets are looked up by id or category. The
 * list of targetables starts with every Targetable found in OnEnable, and callers keep it current
 * through AddTarget and RemoveTarget, which also fire the matching delegates. Named counters and
 * timers live in dictionaries keyed by string. Knockdown and prone modifiers read the live AI of
 * CombatEncounter.Instance's spawners and return 0 or 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Model;
using Domain.Model.Data;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class HitSlowdown
{
    /// <summary>
    /// Key for GetHitSlowdown, matched exactly.
    /// </summary>
    public string Id;
    public float Duration = 0.5f;
    public float Speed = 0.15f;
}

[Serializable]
public class TimeDilation
{
    public AnimationCurve TimeScale;
    public float Duration = 0.5f;
}

//--------------------------------------------------------
//	Contains global combat information for the current battle
//--------------------------------------------------------
public class CombatManager : MonoBehaviour
{
    [SerializeField]
    private HitSlowdown[] m_hitSlowdowns;
    [SerializeField]
    private TimeDilation m_meleeTimeDilation;
    /// <summary>
    /// These initializer values apply to new components until the inspector overrides them.
    /// </summary>
    [SerializeField]
    private ArmourProperties m_armourLight = new ArmourProperties()
        { Value = 5.0f, Coverage = 0.45f };
    [SerializeField]
    private ArmourProperties m_armourMedium = new ArmourProperties()
        { Value = 7.5f, Coverage = 0.60f };
    [SerializeField]
    private ArmourProperties m_armourHeavy = new ArmourProperties()
        { Value = 10.0f, Coverage = 0.75f };

    private static CombatManager m_instance;

    private TargetDelegate m_onTargetAdded;
    private TargetDelegate m_onTargetRemoved;

    /// <summary>
    /// Counters and timers are created on the first Add for an id and are never removed.
    /// </summary>
    private Dictionary<string, Counter> m_countersById =
        new Dictionary<string, Counter>();

    private Dictionary<string, Timer> m_timersById =
        new Dictionary<string, Timer>();

    private List<Targetable> m_targets = new List<Targetable>();
    private List<CombatProxyProjectile> m_projectiles =
        new List<CombatProxyProjectile>();

    public static CombatManager Instance
    {
        get { return m_instance; }
    }

    public TimeDilation MeleeTimeDilation
    {
        get { return m_meleeTimeDilation; }
    }

    public List<Targetable> Targets
    {
        get { return m_targets; }
    }

    public List<CombatProxyProjectile> Projectiles
    {
        get { return m_projectiles; }
    }

    public TargetDelegate OnTargetAdded
    {
        get { return m_onTargetAdded; }
        set { m_onTargetAdded = value; }
    }

    public TargetDelegate OnTargetRemoved
    {
        get
        {
            return m_onTargetRemoved;
        }
        set
        {
            m_onTargetRemoved = value;
        }
    }

    //--------------------------------------------------------
    //--------------------------------------------------------
    private void Awake()
    {
        m_instance = this;
    }

    private void OnDestroy()
    {
        m_instance = null;
    }

    private void OnEnable()
    {
        // FindObjectsOfType returns only active objects, so inactive targetables are not picked up
        // here.
        Targetable[] targetables = FindObjectsOfType<Targetable>();

        for (int i = 0; i < targetables.Length; ++i)
        {
            AddTarget(targetables[i]);
        }
    }

    public ArmourProperties GetArmourProperties(Armour.Category a_category)
    {
        switch (a_category)
        {
            case Armour.Category.Light:
                return m_armourLight;

            case Armour.Category.Medium:
                return m_armourMedium;

            case Armour.Category.Heavy:
                return m_armourHeavy;

            default:
                // Any category other than these three throws NotSupportedException.
                throw new System.NotSupportedException();
        }
    }

    //--------------------------------------------------------
    //--------------------------------------------------------
    public float GetKnockdownModifier()
    {
        // Knockdowns deal less damage when there's only one
        // enemy left
        if (CombatEncounter.Instance != null)
        {
            // Counts live AI across every current spawner. A total of 0 or 1 returns 0. Without an
            // encounter the result is 1.
            int totalSpawned = 0;

            foreach (AISpawner spawner in CombatEncounter.Instance.Spawners)
            {
                totalSpawned += spawner.AI.Count();
            }

            if (totalSpawned <= 1)
            {
                return 0.0f;
            }
        }

        return 1.0f;
    }

    //--------------------------------------------------------
    //--------------------------------------------------------
    public float GetProneModifier(float a_time)
    {
        // Prone deals less damage if 2 or more enemies are
        // down, so all enemies don't get knocked down at the
        // same time
        if (CombatEncounter.Instance != null)
        {
            int totalSpawned = 0;
            int totalDown = 0;

            foreach (AISpawner spawner in CombatEncounter.Instance.Spawners)
            {
                foreach (AI ai in spawner.AI)
                {
                    ++totalSpawned;

                    Controller controller = ai.GetComponent<Controller>();

                    // An AI counts as down only while prone with a prone Time greater than a_time.
                    if (controller != null && controller.IsProne(0f))
                    {
                        if (controller.Prone.Value.Time > a_time)
                        {
                            ++totalDown;
                        }
                    }
                }
            }

            // Returns 0 when at least two are down, when exactly two exist and one is down, or
            // when only one exists. For example, 3 spawned with 1 down gives 1, and 0 spawned also
            // falls through to 1.
            if (totalDown >= 2 ||
                (totalSpawned == 2 && totalDown > 0) || totalSpawned == 1)
            {
                return 0.0f;
            }
        }

        return 1.0f;
    }

    public HitSlowdown GetHitSlowdown(string a_id)
    {
        for (int slowdownIndex = 0;
             slowdownIndex < m_hitSlowdowns.Length;
             ++slowdownIndex)
        {
            HitSlowdown hitSlowdown = m_hitSlowdowns[slowdownIndex];

            // Returns the first entry with a matching id, or null when none matches.
            if (hitSlowdown.Id == a_id)
            {
                return hitSlowdown;
            }
        }

        return null;
    }

    public int GetCounter(string a_id)
    {
        Counter counter;

        // An unknown id reads as 0 without creating an entry.
        if (m_countersById.TryGetValue(a_id, out counter))
        {
            return counter.Count;
        }

        return 0;
    }

    public void AddCounter(string a_id)
    {
        Counter counter;

        if (!m_countersById.TryGetValue(a_id, out counter))
        {
            counter = new Counter() { Id = a_id };
            m_countersById.Add(a_id, counter);
        }

        // Counter is a class, so incrementing the looked-up instance changes the stored entry. A
        // first call creates the counter and leaves it at 1.
        ++counter.Count;
    }

    public void ResetCounter(string a_id)
    {
        Counter counter;

        if (m_countersById.TryGetValue(a_id, out counter))
        {
            // An unknown id is ignored, not created.
            counter.Count = 0;
        }
    }

    //--------------------------------------------------------
    //--------------------------------------------------------
    public float GetTimer(string a_id)
    {
        Timer timer;

        if (m_timersById.TryGetValue(a_id, out timer))
        {
            // Returns seconds since the timer's start time, so a timer started at 12 and read at
            // 15 gives 3. An unknown id returns Time.time, which is time counted from zero.
            return Time.time - timer.Time;
        }

        return Time.time;
    }

    //--------------------------------------------------------
    //--------------------------------------------------------
    public void AddTimer(string a_id, float a_initialTime)
    {
        Timer timer;

        // Only the first AddTimer for an id uses a_initialTime. Later calls keep the existing
        // timer.
        if (!m_timersById.TryGetValue(a_id, out timer))
        {
            timer = new Timer() { Id = a_id, Time = a_initialTime };
            m_timersById.Add(a_id, timer);
        }
    }

    //--------------------------------------------------------
    //--------------------------------------------------------
    public void ResetTimer(string a_id)
    {
        Timer timer;

        // Restarts elapsed time from now. An unknown id is ignored.
        if (m_timersById.TryGetValue(a_id, out timer))
            timer.Time = Time.time;
    }

    public void AddTarget(Targetable a_target)
    {
        m_targets.Add(a_target);

        if (m_onTargetAdded != null)
        {
            m_onTargetAdded(a_target);
        }
    }

    public void RemoveTarget(Targetable a_target)
    {
        // The delegate fires even when the target was not in the list.
        m_targets.Remove(a_target);

        if (m_onTargetRemoved != null)
        {
            m_onTargetRemoved(a_target);
        }
    }

    public void AddProjectile(CombatProxyProjectile a_projectile)
    {
        m_projectiles.Add(a_projectile);
    }

    public void RemoveProjectile(CombatProxyProjectile a_projectile)
    {
        m_projectiles.Remove(a_projectile);
    }

    public delegate void TargetDelegate(Targetable a_target);

    //--------------------------------------------------------
    //--------------------------------------------------------
    public class Counter
    {
        public string Id;
        public int Count;
    }

    //--------------------------------------------------------
    //--------------------------------------------------------
    public class Timer
    {
        public string Id;
        public float Time;
    }
}
