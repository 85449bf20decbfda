/*
 * Drives an animation state from the loudness of the attached AudioSource. Each frame it reads
 * 1024 output samples from channel 0 and computes their RMS, then sets the state's normalized time
 * to RMS times m_levelBoost.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class VoiceFlap : MonoBehaviour
{
    //----

    private const int windowSize = 1024;

    //----

    [SerializeField]
    private Animation m_drivenAnimation;

    [SerializeField]
    private string m_drivenStateName;
    private AnimationState m_drivenState;

    [SerializeField]
    private float m_levelBoost;

    //----

    private AudioSource m_audioSource;

    private float m_rmsValue;
    private float m_dbValue;
    
    private float[] m_samples = new float[windowSize];


    //-------

    private void Awake()
    {
        m_audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        m_drivenState = m_drivenAnimation[m_drivenStateName];
    }

    private void Update()
    {
        m_audioSource.GetOutputData(m_samples, 0);

        float sum = 0.0f;//  sum squared samples
        for(int i = 0; i < windowSize; ++i)
        {
            sum += m_samples[i] * m_samples[i];
        }

        // e.g. a steady 0.5 signal gives an RMS of 0.5, which with m_levelBoost 2 puts the state
        // at normalized time 1.
        m_rmsValue = Mathf.Sqrt(sum / windowSize);// rms = square root of average

        // The decibel value is relative to an RMS of 0.1 and floored at -160, since silence gives
        // log10(0) = -∞; the animation does not use it.
        m_dbValue = 20 * Mathf.Log10(m_rmsValue / 0.1f);// calculate the db (20 * log(rms/reference) reference is 0.1

        if(m_dbValue < -160)// clamp it to -160db min
        {
            m_dbValue = -160;
        }

        //-----------
        // Set Values

        m_drivenState.normalizedTime = (m_rmsValue * m_levelBoost);
    }

}
