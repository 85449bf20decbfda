/*
 * One voice line that holds an ordered list of audio clips, played one per successful evaluation,
 * with progress saved per id in the player profile. Evaluate uses its flags and the Voice's
 * current clip to decide whether to play now, queue or do nothing, and advances the index when it
 * acts. Play then picks the audio for that index and plays it on the Voice's AudioSource. Once the
 * whole list has played, only clips marked CanReplay are cycled.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Collections.Generic;

using Domain.Model.Data;

[ExecuteInEditMode]
public class VoiceClip : MonoBehaviour
{
    [Serializable]
    public class Clip
    {
        public AudioClip Audio;
        public bool CanReplay;
    }

    [SerializeField]
    private Clip[] m_clips;

    [SerializeField]
    [HideInInspector]
    private string m_id;

    [SerializeField]
    private bool m_canInterrupt;

    [SerializeField]
    private bool m_canQueue;

    [SerializeField]
    private bool m_canSkip;

    [SerializeField]
    private int m_playFrequency = 1;

    //----

    private int m_playCount = 0;
    private int m_index = 0;
        
    //----

    public bool IsPlaying { get { return Audio.isPlaying; } }
    public string Id { get { return m_id; } }
    private AudioSource Audio { get { return Voice.Instance.audio; } }

    //-------

    private void Awake()
    {
        bool existing = Voice.Add(this);

        // Add returns false on a duplicate id, so a duplicate or empty id gets a fresh GUID; since
        // this also runs in edit mode, copied objects get distinct ids.
        if((!existing) || string.IsNullOrEmpty(m_id))
        {
            m_id = System.Guid.NewGuid().ToString();
        }
    }

    private void OnDestroy()
    {
        Voice.Remove(this);
    }

    //-------

    public void Evaluate()
    {
        Voice voice = Voice.Instance;

        if((voice.CurrentClip == this) || (voice.QueuedClip == this))
        {
            return;// We're already running
        }

        if(m_index >= m_clips.Length)
        {
            // Past the end of the list, nothing happens unless at least one clip can replay,
            // because Play would have nothing to cycle.
            if(!m_clips.Any(c => c.CanReplay))
            {
                return;// We've played all the clips and don't support replay
            }
        }

        bool play = false;
        bool queue = false;

        // An interrupting clip takes over unless the current clip can also interrupt, and a
        // non-interrupting one plays only when nothing is current; in either case a queueable clip
        // falls back to the queue.
        if(m_canInterrupt)
        {
            // Play if nothing else is playing or the other clip doesn't support interruption
            if((voice.CurrentClip == null) || (!voice.CurrentClip.m_canInterrupt))
            {
                play = true;
            }
            else if(m_canQueue)
            {
                queue = true;
            }
        }
        else
        {
            if(voice.CurrentClip == null)
            {
                play = true;
            }
            else if(m_canQueue)
            {
                queue = true;
            }
        }

        if(m_canSkip || play || queue)
        {
            // The count advances on every eligible pass, but the clip acts only on multiples of
            // m_playFrequency, e.g. on counts 0, 3 and 6 for a frequency of 3. A skippable clip
            // that can neither play nor queue still advances its index, so that line is passed
            // over.
            if((m_playCount++ % m_playFrequency) != 0)
            {
                return;// Only play us every m_playFrequency
            }

            m_index++;
            SaveToProfile();
        }
            
        if(play)
        {
            voice.Play(this);
        }
        else if(queue)
        {
            voice.Queue(this);
        }
    }

    public void Play()
    {
        AudioClip clip = null;

        // Evaluate has already incremented m_index, so the clip to play is one behind it. Past the
        // list, the overflow wraps through replayable clips only: for 3 clips where the 2nd and
        // 3rd can replay, m_index 5 gives 4 - 3 = 1, which selects the 3rd clip.
        int index = m_index - 1;
        if(index < m_clips.Length)
        {
            clip = m_clips[index].Audio;
        }
        else
        {
            index -= m_clips.Length;
            var replayClips = m_clips.Where(c => c.CanReplay);
            index %= replayClips.Count();
            clip = replayClips.ElementAt(index).Audio;
        }

        AudioSource audio = Audio;
        audio.clip = clip;
        audio.Play();
    }

    public void Stop()
    {
        AudioSource audio = Audio;
        audio.Stop();
    }
    
    public void LoadFromProfile()
    {
        VoiceClipData data = null;
        // Only the index is restored; m_playCount restarts at zero each session.
        if(ProfileManager.Instance.Profile.VoiceClipData.TryGetValue(m_id, out data))
        {
            m_index = data.Index;
        }
    }

    private void SaveToProfile()
    {
        VoiceClipData data = null;
        if(!ProfileManager.Instance.Profile.VoiceClipData.TryGetValue(m_id, out data))
        {
            // The entry is created on first save, and later saves update that same object in the
            // dictionary.
            data = new VoiceClipData()
            {
                ClipId = m_id
            };
            ProfileManager.Instance.Profile.VoiceClipData.Add(m_id, data);
        }

        data.Index = m_index;
    }

}
