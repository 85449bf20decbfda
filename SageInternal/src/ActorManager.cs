using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Single scene-wide instance that drives all actors from FixedUpdate.
/// </summary>
public class ActorManager : MonoBehaviour
{
    private static ActorManager m_instance;
    private List<Actor> m_actors = new List<Actor>();
    private List<Actor> m_actorsCopy = new List<Actor>();

    public static ActorManager Instance
    {
        get { return m_instance; }
    }

    private void Awake()
    {
        m_instance = this;
    }

    private void OnDestroy()
    {
        m_instance = null;
    }

    private void Start()
    {
        // Catches actors enabled before this manager existed; ones enabled after Awake also
        // register themselves, so those already listed are skipped.
        Actor[] actors = FindObjectsOfType(typeof(Actor)) as Actor[];
        for (int i = 0; i < actors.Length; ++i)
        {
            if (!m_actors.Contains(actors [i]))
                Add(actors [i]);
        }
    }

    private void FixedUpdate()
    {
        // Copy, since processing may add/remove actors

        m_actorsCopy.AddRange(m_actors);

        for (int i = 0; i < m_actorsCopy.Count; ++i)
        {
            Actor actor = m_actorsCopy [i];
            actor.Process();
        }

        // Stimuli are handled only after every actor has run its regular Process this tick.
        for (int i = 0; i < m_actorsCopy.Count; ++i)
        {
            Actor actor = m_actorsCopy [i];
            actor.ProcessStimuli();
        }

        m_actorsCopy.Clear();
    }

    public void Add(Actor a_actor)
    {
        m_actors.Add(a_actor);
    }

    public void Remove(Actor a_actor)
    {
        // Each actor is listed once (Start skips those already added), so this unlists it.
        bool result = m_actors.Remove(a_actor);
    }
}
