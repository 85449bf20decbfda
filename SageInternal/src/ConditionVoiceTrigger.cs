using UnityEngine;

public class ConditionVoiceTrigger : Condition
{
    [SerializeField]
    private Voice.Trigger m_voiceTrigger;

    // Returns true if we're currently the active Voice Trigger
    protected override bool Check()
    {
        // Voice.Instance must be set whenever this is checked; there is no null guard.
        return Voice.Instance.ActiveTrigger == m_voiceTrigger;
    }
}
