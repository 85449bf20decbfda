/*
 * Passes when the entity is a player whose equipped weapon type shares a flag with the configured
 * weapon types. A null entity, an entity without a PlayerController, or a player with no weapon
 * equipped all fail.
 */
using UnityEngine;

public class CombatFilterWeapon : CombatFilter
{
    [HideInInspector] 
    [SerializeField] 
    private WeaponType m_weapons;

    #region Properties

    public WeaponType Weapons
    {
        get { return m_weapons; }
        set { m_weapons = value; }
    }

    #endregion

    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        if (a_targetable == null)
        {
            return false;
        }

        PlayerController player = a_targetable.GetComponent<PlayerController>();

        if (player == null)
        {
            return false;
        }

        Weapon weapon = player.Inventory.Weapon;

        if (weapon == null)
        {
            return false;
        }

        return (weapon.Type & m_weapons) != WeaponType.None;
    }
}
