/*
 * On every m_steps-th player move, multiplies the player's max health by m_maxHealthMultiplier,
 * discards this modifier's card and waits for its animation.
 */
using System.Collections;
using UnityEngine;

public class HeavyBurdenMetaModifier : MetaModifier
{
    [SerializeField]
    private int m_steps = 5;
    [SerializeField]
    private float m_maxHealthMultiplier = 0.5f;

    /// <summary>
    /// Never reset, so moves counted before a Revert still count after the next Apply. With 5 steps
    /// the effect fires on moves 5, 10 and so on.
    /// </summary>
    private int m_count = 0;

    public override void Apply()
    {
        Map.Instance.PlayerCounter.OnAfterMove.Add(OnAfterPlayerMove);
    }

    public override void Revert()
    {
        Map.Instance.PlayerCounter.OnAfterMove.Remove(OnAfterPlayerMove);
    }

    private IEnumerator OnAfterPlayerMove(MapLayoutSlot a_slot)
    {
        if (++m_count % m_steps == 0)
        {
            OnTrigger();

            Player player = Player.Instance;
            player.MaxHealth = player.MaxHealth * m_maxHealthMultiplier;

            CardManager.Instance.DealCard(Card.Container, DeckManager.Instance.GetDiscardDeck(Card), Card);
            yield return StartCoroutine(Card.MotionController.WaitForAnimation());
        }
    }
}
