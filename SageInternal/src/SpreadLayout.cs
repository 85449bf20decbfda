/*
 * Shrinks the spacing when NumberOfCards exceeds m_spreadCardCapacity, so the spread keeps the
 * length of a full-capacity line: capacity 40 with 80 cards halves it. Awake records the
 * serialized spacing as the baseline the setter scales from. The setter only changes the spacing
 * and does not move any card.
 */
using UnityEngine;

public class SpreadLayout : CardContainerLayout
{
    private UnityEngine.Vector3 m_initialCardSpacing;

    [SerializeField]
    private int m_spreadCardCapacity = 40;

    public int NumberOfCards
    {
        set
        {
            // At or below capacity the baseline spacing is restored.
            if (value > this.m_spreadCardCapacity)
            {
                float result = (float)this.m_spreadCardCapacity / (float)value;
                this.m_cardSpacing = this.m_initialCardSpacing * result;
            }
            else
            {
                this.m_cardSpacing = this.m_initialCardSpacing;
            }
        }
    }

    private void Awake()
    {
        this.m_initialCardSpacing = this.m_cardSpacing;
    }
}
