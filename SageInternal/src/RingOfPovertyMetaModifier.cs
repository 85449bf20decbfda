/*
 * When this modifier's own card is sold, converts a share of the player's gold into max health and
 * sets gold to zero; at ratio 0.2 with 47 gold, floor(9.4) adds 9 max health.
 */
using UnityEngine;

public class RingOfPovertyMetaModifier : MetaModifier
{
    [SerializeField]
    private float m_maxHealthFromGoldRatio = 0.2f;

    public override void Apply()
    {
        Shop.OnSell += OnSell;
    }

    public override void Revert()
    {
        Shop.OnSell -= OnSell;
    }

    private void OnSell(Card a_card)
    {
        if (a_card == Card)
        {
            OnTrigger();
            int healthFromGold = Mathf.FloorToInt(m_maxHealthFromGoldRatio * Player.Instance.Gold);
            Player.Instance.MaxHealth = (ModifiableFloat)((float)Player.Instance.MaxHealth + healthFromGold);
            Player.Instance.Gold = 0;
        }
    }
}
