/*
 * Scatters a pile with the same scheme as RandomOffsetLayout, whose SignedAngles it shares. Each
 * card starts from its predecessor's base target plus the offset that predecessor last stored,
 * adds m_cardSpacing or m_rotation and a new random jitter, and is clamped per axis where the max
 * is nonzero. Two offset lists follow the card list through the add and remove hooks. Each getter
 * call rerolls the card and replaces its stored offset, so repeated layouts move the pile.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopMenuPileLayout : CardContainerLayout
{
    [SerializeField]
    private UnityEngine.Vector3 m_randomPositionOffset;

    [SerializeField]
    private UnityEngine.Vector3 m_randomRotationOffset;

    [SerializeField]
    private UnityEngine.Vector3 m_maxPositionOffset;

    [SerializeField]
    private UnityEngine.Vector3 m_maxRotationOffset;

    /// <summary>
    /// Offsets of each card's final target from its base target, kept at the same index as the
    /// card.
    /// </summary>
    private List<UnityEngine.Vector3> m_positionOffsets = new List<UnityEngine.Vector3>();
    private List<UnityEngine.Quaternion> m_rotationOffsets = new List<UnityEngine.Quaternion>();

    public override void OnCardAdded(Card a_card, int a_index, System.Collections.Generic.List<Card> a_cards)
    {
        base.OnCardAdded(a_card, a_index, a_cards);

        // Zero offsets stand in until the new card is first laid out.
        m_positionOffsets.Insert(a_index, Vector3.zero);
        m_rotationOffsets.Insert(a_index, Quaternion.identity);
    }

    public override void OnCardRemoved(Card a_card, int a_index, System.Collections.Generic.List<Card> a_cards)
    {
        base.OnCardRemoved(a_card, a_index, a_cards);

        m_positionOffsets.RemoveAt(a_index);
        // Keeps the offsets of the cards after a_index lined up with them.
        m_rotationOffsets.RemoveAt(a_index);
    }

    public override UnityEngine.Vector3 GetCardTargetPosition(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        UnityEngine.Vector3 basePosition = base.GetCardTargetPosition(a_card, a_cards);
        UnityEngine.Vector3 position = basePosition;

        int index = a_cards.IndexOf(a_card);
        if (index > 0)
            position = base.GetCardTargetPosition(a_cards[index - 1], a_cards) + this.m_positionOffsets[index - 1] + this.m_cardSpacing;

        float randX = UnityEngine.Random.Range(-this.m_randomPositionOffset.x, this.m_randomPositionOffset.x);
        float randY = UnityEngine.Random.Range(-this.m_randomPositionOffset.y, this.m_randomPositionOffset.y);
        float randZ = UnityEngine.Random.Range(-this.m_randomPositionOffset.z, this.m_randomPositionOffset.z);

        float x = this.ClampOffset(position.x + randX, this.m_maxPositionOffset.x);
        float y = this.ClampOffset(position.y + randY, this.m_maxPositionOffset.y);
        float z = this.ClampOffset(position.z + randZ, this.m_maxPositionOffset.z);

        position = new UnityEngine.Vector3(x, y, z);

        // Saved relative to this card's base so the following card can chain from it.
        this.m_positionOffsets[index] = position - basePosition;

        return position;
    }

    public override UnityEngine.Quaternion GetCardTargetRotation(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        UnityEngine.Vector3 baseRotation = base.GetCardTargetRotation(a_card, a_cards).eulerAngles;
        UnityEngine.Vector3 rotation = baseRotation;

        int index = a_cards.IndexOf(a_card);
        if (index > 0)
            rotation = base.GetCardTargetRotation(a_cards[index - 1], a_cards).eulerAngles + RandomOffsetLayout.SignedAngles(this.m_rotationOffsets[index - 1].eulerAngles) + this.m_rotation;

        float randX = UnityEngine.Random.Range(-this.m_randomRotationOffset.x, this.m_randomRotationOffset.x);
        float randY = UnityEngine.Random.Range(-this.m_randomRotationOffset.y, this.m_randomRotationOffset.y);
        float randZ = UnityEngine.Random.Range(-this.m_randomRotationOffset.z, this.m_randomRotationOffset.z);

        float x = this.ClampOffset(rotation.x + randX, this.m_maxRotationOffset.x);
        float y = this.ClampOffset(rotation.y + randY, this.m_maxRotationOffset.y);
        float z = this.ClampOffset(rotation.z + randZ, this.m_maxRotationOffset.z);

        rotation = new UnityEngine.Vector3(x, y, z);

        // Saved as a quaternion; the next card reads it back through eulerAngles and SignedAngles.
        this.m_rotationOffsets[index] = UnityEngine.Quaternion.Euler(rotation - baseRotation);

        return UnityEngine.Quaternion.Euler(rotation);
    }

    /// <summary>
    /// A zero a_maxOffset disables clamping for that axis.
    /// </summary>
    private float ClampOffset(float a_value, float a_maxOffset)
    {
        if (a_maxOffset != 0)
            return Mathf.Clamp(a_value, -a_maxOffset, a_maxOffset);
        return a_value;
    }
}
