/*
 * Holds a player's equipment as serializable Data, with one slot per equipment kind plus a trinket
 * list, and turns it into live equipment objects parented to this transform. Init stores the Data.
 * The Create methods then load each slot's prefab from Resources by path, instantiate it and copy
 * the slot's card onto the instance. The static Equip, Unequip and IsEquipped methods change or
 * query a Data directly, choosing the slot from the card's equipment type.
 */
using UnityEngine;
using System.Collections.Generic;

public class Inventory : MonoBehaviour
{
    /// <summary>
    /// A slot field is null when nothing is equipped there, and Trinkets can hold any number of
    /// entries.
    /// </summary>
    [System.Serializable]
    public class Data
    {
        public Weapon.Data Weapon;
        public Shield.Data Shield;
        public Armour.Data Armour;
        public Helm.Data Helm;
        public Gloves.Data Gloves;
        public Artifact.Data Artifact;
        public List<Trinket.Data> Trinkets = new List<Trinket.Data>();
        public Data() { }
        /// <summary>
        /// Copy constructor: the slot objects and the Trinkets list are shared with the source, not
        /// cloned, so adding a trinket through one copy shows in the other. A null source leaves
        /// the defaults.
        /// </summary>
        public Data(Inventory.Data a_data)
        {
            if (a_data != null)
            {
                this.Weapon = a_data.Weapon;
                this.Shield = a_data.Shield;
                this.Armour = a_data.Armour;
                this.Helm = a_data.Helm;
                this.Gloves = a_data.Gloves;
                this.Artifact = a_data.Artifact;
                Trinkets = a_data.Trinkets;
            }
        }
    }

    private Inventory.Data m_data;
    public Inventory.Data InventoryData { get { return m_data; } }

    private Weapon m_weapon;
    public Weapon Weapon { get { return m_weapon; } }

    private Shield m_shield;
    public Shield Shield { get { return m_shield; } }

    private Armour m_armour;
    public Armour Armour { get { return m_armour; } }

    private Helm m_helm;
    public Helm Helm { get { return m_helm; } }

    private Gloves m_gloves;
    public Gloves Gloves { get { return m_gloves; } }

    private Artifact m_artifact;
    public Artifact Artifact { get { return m_artifact; } }

    private Trinket[] m_trinkets;
    public Trinket[] Trinkets { get { return m_trinkets; } }

    public void Init(Inventory.Data a_data)
    {
        // Keeps the reference as it is, so later Equip calls on the same Data change what the
        // Create methods build.
        m_data = a_data;
    }

    /// <summary>
    /// Precondition: the weapon slot is set and its prefab loads, since this method has no null
    /// checks, unlike the other Create methods.
    /// </summary>
    public Weapon CreateWeapon()
    {
        m_weapon = ObjectUtils.Instantiate<Weapon>(m_data.Weapon.Load(), transform);
        m_weapon.Card = m_data.Weapon.Card;
        // A weapon without a card is still created; only the link from the card's Ability to the
        // weapon's Ability component is skipped.
        if (m_data.Weapon.Card != null)
        {
            m_data.Weapon.Card.Ability = m_weapon.GetComponent<Ability>();
        }
        return m_weapon;
    }

    public Shield CreateShield()
    {
        // The shield is skipped while the equipped weapon's reference is marked two-handed, or
        // when its slot or prefab is missing; this reads m_data.Weapon, so a weapon slot must be
        // set.
        if (m_data.Shield != null && m_data.Shield.Prefab != null && !m_data.Weapon.Prefab.isTwoHanded)
        {
            Shield shield = m_data.Shield.Load();
            if (shield != null)
            {
                m_shield = ObjectUtils.Instantiate<Shield>(shield, transform);
                m_shield.Card = m_data.Shield.Card;
            }
        }
        // When nothing is created, this returns the previous m_shield, or null if none was ever
        // made.
        return m_shield;
    }

    public Armour CreateArmour()
    {
        if (m_data.Armour != null && m_data.Armour.Prefab != null)
        {
            Armour armour = m_data.Armour.Load();
            if (armour != null)
            {
                m_armour = ObjectUtils.Instantiate<Armour>(armour, transform);
                m_armour.Card = m_data.Armour.Card;
            }
        }
        // As with the shield, a skipped slot returns whatever m_armour already held.
        return m_armour;
    }

    public Helm CreateHelm()
    {
        if (m_data.Helm != null && m_data.Helm.Prefab != null)
        {
            Helm helm = m_data.Helm.Load();
            if (helm != null)
            {
                m_helm = ObjectUtils.Instantiate<Helm>(helm, transform);
                m_helm.Card = m_data.Helm.Card;
            }
        }
        return m_helm;
    }

    public Gloves CreateGloves()
    {
        if (m_data.Gloves != null && m_data.Gloves.Prefab != null)
        {
            Gloves gloves = m_data.Gloves.Load();
            if (gloves != null)
            {
                m_gloves = ObjectUtils.Instantiate<Gloves>(gloves, transform);
                m_gloves.Card = m_data.Gloves.Card;
            }
        }
        return m_gloves;
    }

    /// <summary>
    /// Builds the artifact and trinkets, which IsVisibleEquipment does not list; the artifact's
    /// card gets its Ability linked just as the weapon's card does.
    /// </summary>
    public void CreateNonVisibleEquipment()
    {
        if (m_data.Artifact != null && m_data.Artifact.Prefab != null)
        {
            Artifact artifact = m_data.Artifact.Load();
            if (artifact != null)
            {
                m_artifact = ObjectUtils.Instantiate<Artifact>(artifact, transform);
                m_artifact.Card = m_data.Artifact.Card;
                if (m_data.Artifact.Card != null)
                {
                    m_data.Artifact.Card.Ability = m_artifact.GetComponent<Ability>();
                }
            }
        }

        if (m_data.Trinkets != null)
        {
            // The array keeps one entry per Data trinket, so an entry whose prefab is null or
            // fails to load stays null; for example, three trinkets with an unloadable second one
            // give [t0, null, t2].
            m_trinkets = new Trinket[m_data.Trinkets.Count];
            for (int i = 0; i < m_data.Trinkets.Count; ++i)
            {
                if (m_data.Trinkets[i].Prefab != null)
                {
                    Trinket trinket = m_data.Trinkets[i].Load();
                    if (trinket != null)
                    {
                        m_trinkets[i] = ObjectUtils.Instantiate<Trinket>(trinket, transform);
                        m_trinkets[i].Card = m_data.Trinkets[i].Card;
                    }
                }
            }
        }
    }

    /// <summary>
    /// True for weapon, shield, armour, helm and gloves; any other type, including Artifact,
    /// Trinket and Ring, gives false. Types are compared exactly, so a subclass of Weapon also
    /// gives false.
    /// </summary>
    public static bool IsVisibleEquipment(System.Type a_equipmentType)
    {
        if (a_equipmentType == typeof(Weapon))
        {
            return true;
        }
        if (a_equipmentType == typeof(Shield))
        {
            return true;
        }
        if (a_equipmentType == typeof(Armour))
        {
            return true;
        }
        if (a_equipmentType == typeof(Helm))
        {
            return true;
        }
        if (a_equipmentType == typeof(Gloves))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Chooses the slot from the type stored in the card's equipment reference. A slot type
    /// replaces whatever was there, trinkets are appended, and a type with no branch, such as Ring,
    /// changes nothing.
    /// </summary>
    public static void Equip(Inventory.Data a_data, EquipmentCard a_card)
    {
        EquipmentCard.CachedEquipmentReference equipmentReference = a_card.EquipmentRef;
        System.Type equipType = equipmentReference.m_equipmentType.SystemType;
        if (equipType == typeof(Weapon)) { a_data.Weapon = new Weapon.Data { Prefab = equipmentReference, Card = a_card }; }
        else if (equipType == typeof(Shield)) { a_data.Shield = new Shield.Data { Prefab = equipmentReference, Card = a_card }; }
        else if (equipType == typeof(Armour)) { a_data.Armour = new Armour.Data { Prefab = equipmentReference, Card = a_card }; }
        else if (equipType == typeof(Helm)) { a_data.Helm = new Helm.Data { Prefab = equipmentReference, Card = a_card }; }
        else if (equipType == typeof(Gloves)) { a_data.Gloves = new Gloves.Data { Prefab = equipmentReference, Card = a_card }; }
        else if (equipType == typeof(Artifact)) { a_data.Artifact = new Artifact.Data { Prefab = equipmentReference, Card = a_card }; }
        else if (equipType == typeof(Trinket)) { a_data.Trinkets.Add(new Trinket.Data { Prefab = equipmentReference, Card = a_card }); }
    }

    /// <summary>
    /// Chooses the slot from a_card.EquipmentType, not from the reference type that Equip uses.
    /// Slots are cleared whatever card they hold, but for trinkets only the first entry holding
    /// this exact card is removed.
    /// </summary>
    public static void Unequip(Inventory.Data a_data, EquipmentCard a_card)
    {
        System.Type equipType = a_card.EquipmentType;
        if (equipType == typeof(Weapon)) { a_data.Weapon = null; }
        else if (equipType == typeof(Shield)) { a_data.Shield = null; }
        else if (equipType == typeof(Armour)) { a_data.Armour = null; }
        else if (equipType == typeof(Helm)) { a_data.Helm = null; }
        else if (equipType == typeof(Gloves)) { a_data.Gloves = null; }
        else if (equipType == typeof(Artifact)) { a_data.Artifact = null; }
        else if (equipType == typeof(Trinket))
        {
            for (int i = 0; i < a_data.Trinkets.Count; i++)
            {
                if (a_card == a_data.Trinkets[i].Card)
                {
                    a_data.Trinkets.RemoveAt(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// A slot matches only if it holds this exact card, and a trinket matches if any entry holds
    /// it. Types with no branch, such as Ring, throw NotSupportedException, whereas Equip and
    /// Unequip do nothing for them.
    /// </summary>
    public static bool IsEquipped(Inventory.Data a_data, EquipmentCard a_card)
    {
        System.Type equipType = a_card.EquipmentType;
        if (equipType == typeof(Weapon)) { return a_data.Weapon != null && a_data.Weapon.Card != null && a_data.Weapon.Card == a_card; }
        else if (equipType == typeof(Shield)) { return a_data.Shield != null && a_data.Shield.Card != null && a_data.Shield.Card == a_card; }
        else if (equipType == typeof(Armour)) { return a_data.Armour != null && a_data.Armour.Card != null && a_data.Armour.Card == a_card; }
        else if (equipType == typeof(Helm)) { return a_data.Helm != null && a_data.Helm.Card != null && a_data.Helm.Card == a_card; }
        else if (equipType == typeof(Gloves)) { return a_data.Gloves != null && a_data.Gloves.Card != null && a_data.Gloves.Card == a_card; }
        else if (equipType == typeof(Artifact)) { return a_data.Artifact != null && a_data.Artifact.Card != null && a_data.Artifact.Card == a_card; }
        else if (equipType == typeof(Trinket))
        {
            for (int i = 0; i < a_data.Trinkets.Count; i++)
            {
                if (a_card == a_data.Trinkets[i].Card)
                {
                    return true;
                }
            }
            return false;
        }
        else { throw new System.NotSupportedException(); }
    }
}
