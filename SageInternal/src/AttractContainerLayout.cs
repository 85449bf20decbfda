/*
 * Lays out cards for an attract display: cards up to the limit orbit a torus, and cards past it
 * sit on a straight line of evenly spaced positions. Lerp records a start time and a duration.
 * UpdateCardTransforms is then called with the card list and reads that state each time. It takes
 * each card's line position from GetCardTargetPosition, asks the torus for an orbit pose, and
 * blends between the two with the curves. PulseSpeed and PulseSize pass straight through to the
 * torus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttractContainerLayout : CardContainerLayout
{
    [SerializeField]
    private Torus m_torus;

    private float m_lerpTime = 0f;
    private float m_lerpDuration = 0f;

    [SerializeField]
    private int m_cardLimit = 60;
    public int CardLimit { get { return m_cardLimit; } }
    [SerializeField]
    private AnimationCurve m_lerpCurveXZ = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    [SerializeField]
    private AnimationCurve m_lerpCurveY = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    public override Vector3 GetCardTargetPosition(Card a_card, List<Card> a_cards)
    {
        // Ensure the initial, contained cards are further down the list then the overflow cards.
        int index = a_cards.IndexOf(a_card);
        // Worked example with the default limit of 60: index 5 becomes 65 and index 70 becomes 10,
        // so overflow cards take the line slots nearest the origin.
        if (index < m_cardLimit)
        { index += m_cardLimit; }
        else
        { index -= m_cardLimit; }

        return m_cardSpacing * index;
    }

    public void Lerp(float a_lerpDuration)
    {
        // Stores the blend start. A duration of zero or less leaves power at 1 in
        // UpdateCardTransforms, so cards snap straight to the torus pose.
        m_lerpTime = Time.time;
        m_lerpDuration = a_lerpDuration;
    }

    public void UpdateCardTransforms(List<Card> a_cards, int a_cardCount)
    {
        // Spreads the orbiting cards evenly around a full turn. With 12 cards and a limit of 60
        // this is 2π/12; with 80 cards it is 2π/60.
        float cardOffset = (Mathf.PI * 2f) / Mathf.Min(m_cardLimit, a_cardCount);
        for (int i = 0; i < a_cards.Count; i++)
        {
            Card card = a_cards[i];

            Vector3 basePosition = GetCardTargetPosition(card, a_cards);
            Quaternion baseRotation = GetCardTargetRotation(card, a_cards);

            // Phase along the torus advances with time, so calling this every frame keeps the
            // cards circling; each card is shifted by its own angular slot.
            float index = ((Time.time + m_torus.SpeedOffset) * m_torus.Speed) + (i * cardOffset);
            // Cards are dealt round-robin across the torus sections; with 3 sections, cards 0, 3
            // and 6 share ring 0.
            int ring = i % m_torus.Sections;

            // Overflow cards keep their base pose at both ends of the blend, so they stay on the
            // line whatever power is.
            Vector3 position = basePosition;
            Quaternion rotation = baseRotation;

            // Only calculate the torus details if the card is going to be on it.
            if (i < m_cardLimit)
            {
                m_torus.CalculateTorus(index, ring, out position, out rotation);
            }

            float power = 1f;
            // Until Lerp is called the duration is zero and power stays 1. During a blend the
            // linear progress is eased with a quarter sine, so halfway through, 0.5 becomes
            // sin(π/4) ≈ 0.71.
            if (m_lerpDuration > 0f && m_lerpTime < Time.time)
            {
                power = (Time.time - m_lerpTime) / m_lerpDuration;
                power = Mathf.Clamp01(power);
                power = Mathf.Sin((power * Mathf.PI) / 2f);
            }

            // Planar and vertical movement use separate curves, so height can arrive at a
            // different pace from x and z; rotation uses the sine-eased power directly.
            float xzPower = m_lerpCurveXZ.Evaluate(power);
            float yPower = m_lerpCurveY.Evaluate(power);

            float x = Mathf.Lerp(basePosition.x, position.x, xzPower);
            float y = Mathf.Lerp(basePosition.y, position.y, yPower);
            float z = Mathf.Lerp(basePosition.z, position.z, xzPower);

            Transform cardTransform = a_cards[i].transform;
            cardTransform.localPosition = new Vector3(x, y, z);
            cardTransform.localRotation = Quaternion.Slerp(baseRotation, rotation, power);
        }
    }

    public void PulseSpeed()
    {
        m_torus.PulseSpeed();
    }

    public void PulseSize()
    {
        m_torus.PulseSize();
    }
}
