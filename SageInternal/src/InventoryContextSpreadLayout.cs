/*
 * Fans cards alternately to either side of the first. The rotation getter gives index 0 no turn,
 * odd indexes a positive multiple of m_rotation and even indexes the matching negative one; the
 * position getter places each card m_radius along its yaw, adds linear spacing per index, and
 * mirrors x for even indexes.
 */
using UnityEngine;

public class InventoryContextSpreadLayout : CardContainerLayout
{
    [SerializeField]
    private float m_radius;

    public override Vector3 GetCardTargetPosition(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        int index = a_cards.IndexOf(a_card);

        float angle = this.m_radius;
        float rotationAngle = this.GetCardTargetRotation(a_card, a_cards).eulerAngles.y;

        // For a yaw magnitude a, odd indexes get -m_radius·sin a + x spacing·index and even
        // indexes +m_radius·sin a - x spacing·index, so each pair sits on opposite sides.
        float px = angle * -Mathf.Sin((index % 2 == 0 ? -rotationAngle : rotationAngle) * Mathf.Deg2Rad) + this.m_cardSpacing.x * index;
        if (index % 2 == 0)
        {
            px = -px;
        }

        float py = this.m_cardSpacing.y * index;

        // Cosine ignores the sign of the yaw, so both cards of a pair share the radial depth.
        float pz = angle * Mathf.Cos(rotationAngle * Mathf.Deg2Rad) + this.m_cardSpacing.z * index;

        return new Vector3(px, py, pz);
    }

    public override Quaternion GetCardTargetRotation(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        int index = a_cards.IndexOf(a_card);

        UnityEngine.Vector3 angle = Vector3.zero;
        if (index > 0)
        {
            // Index 1 gets 1× m_rotation, 2 gets -1×, 3 gets 2× and 4 gets -2×.
            angle = m_rotation * (float)Mathf.CeilToInt(index / 2f);
            if (index % 2 == 0)
            {
                angle = -angle;
            }
        }

        return Quaternion.Euler(angle);
    }
}
