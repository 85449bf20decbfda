/*
 * Caches line-of-sight results between pairs of Targetable objects. A pair's result is recomputed
 * only when it is older than m_threshold seconds, so queries within that window reuse the last
 * answer. The static Instance is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class LOSManager : MonoBehaviour
{
    static private LOSManager m_instance;
    static public LOSManager Instance
    {
        get
        {
            return m_instance;
        }
    }

    private class Entry
    {
        public Targetable A;
        public Targetable B;
        public float Time;
        public bool Result;
    }
    private Dictionary<ulong, Entry> m_entries = new Dictionary<ulong, Entry>();
    [SerializeField] private float m_threshold = 0.1f;

    private void Awake ()
    {
        m_instance = this;
    }

    private void OnDestroy ()
    {
        m_instance = null;
    }

    public bool Check (Targetable a_a, Targetable a_b)
    {
        int ia = a_a.GetInstanceID();
        int ib = a_b.GetInstanceID();

        // Ordering the pair by instance ID makes Check(a, b) and Check(b, a) share one entry.
        if (ib < ia)
        {
            Targetable t = a_a;
            a_a = a_b;
            a_b = t;
            int i = ia;
            ia = ib;
            ib = i;
        }

        uint a = (uint)ia;
        uint b = (uint)ib;
        // The lower ID fills the high 32 bits and the higher ID the low 32 bits; the uint cast
        // keeps the bit pattern of negative IDs.
        ulong compositeKey = ((ulong)a << 32) | b;

        Entry entry = null;
        if (!m_entries.TryGetValue(compositeKey, out entry))
        {
            entry = new Entry ();
            entry.A = a_a;
            entry.B = a_b;
            m_entries.Add(compositeKey, entry);
        }

        if (entry.A != a_a ||
            entry.B != a_b)
        {
            Debug.LogError("LOS key collision!");
            Debug.LogError("  Expecting : " + entry.A + " & " + entry.B + ". Got : " + a_a + " & " + a_b);
            Debug.LogError("  Expecting : " + entry.A.GetInstanceID() + " & " + entry.B.GetInstanceID() + ". Got : " + a_a.GetInstanceID() + " & " + a_b.GetInstanceID());
        }
        
        // With the default 0.1 threshold, a pair checked every frame is recomputed about ten times
        // a second.
        if (Time.time - entry.Time > m_threshold)
        {
            entry.Result = a_a.CheckLOS(a_b);
            entry.Time = Time.time;
        }

        return entry.Result;
    }
}
