/*
 * Equipment that a wearer puts on, which sets itself up in Start from whatever it is parented
 * under. On a Controller it attaches its model to the wearer's model, inits its effect set, and
 * applies the combat effects under m_attributes to the wearer. It then spawns its type and trait
 * templates as children, which apply their own effects. Under an AnimatedProp it only attaches the
 * model and inits the effect set. As an effect container, it falls back to the controller's model
 * and effect set when it has none of its own.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base class for equipment the player can wear.
/// </summary>
public abstract class Equipment : MonoBehaviour, ICombatEffectContainer
{
    public enum EquipmentType { Weapon, Shield, Armour, Helm, Gloves, Unused1, Unused2, Artifact, Trinket }

    [SerializeField] private Model m_modelPrefab = null;
    [SerializeField] private Model m_shopModelPrefab = null;
    [SerializeField] private string m_modelAttach = "";
    [SerializeField] private EffectSet m_effectSet = null;
    [SerializeField] private Transform m_attributes = null;
    [SerializeField] private EquipmentTemplate m_typeTemplatePrefab = null;
    [SerializeField] private EquipmentTemplate[] m_traitTemplatePrefabs = null;
    [SerializeField] private string m_description = "";

    /// <summary>
    /// This is assigned from outside through Card; ShowCard reads it and skips equipment with no
    /// card.
    /// </summary>
    private EquipmentCard m_card = null;
    private Controller m_controller = null;
    private Model m_model = null;
    private EquipmentTemplate m_template = null;

    
    // Properties --------------------------------------------------------------

    public Model ModelPrefab { get { return m_modelPrefab; } }
    public Model ShopModelPrefab { get { return m_shopModelPrefab; } }
    public EquipmentCard Card { get { return m_card; } set { m_card = value; } }
    public Controller Controller { get { return m_controller; } }
    /// <summary>
    /// GetComponent runs on every read, and it needs m_controller, which is only set in Start.
    /// </summary>
    public Targetable Targetable { get { return m_controller.GetComponent<Targetable>(); } }
    public EquipmentTemplate[] TraitTemplatePrefabs { get { return m_traitTemplatePrefabs; } }
    

    // MonoBehaviour Implementation --------------------------------------------

    protected virtual void Start()
    {
        //if we are attached to player
        var controller = m_controller = ObjectUtils.GetParent<Controller>(transform.parent);
        if (controller != null)
        {
            // Provide the model back to the player so it can figure out animations
            if (m_modelPrefab != null)
            {
                // The attach node is named by m_modelAttach on the wearer's model.
                var attachNode = controller.Model.FindAttachNode(m_modelAttach);
                m_model = Model.Create(m_modelPrefab, attachNode);
            }

            // activate effects when the model is created
            if (m_effectSet != null)
            {
                m_effectSet.Init();
            }

            // Set up any game attributes the equipment gives to the player (AP/CD adjust, modifiers, etc.)
            if (m_attributes != null)
            {
                // This applies this container's effects, using the wearer's Targetable as the
                // target.
                CombatEffect.Apply(this, new CombatTarget(Targetable), transform);
            }

            if (m_typeTemplatePrefab != null)
            {
                ObjectUtils.Instantiate(m_typeTemplatePrefab, transform);
            }

            // Each template is parented to this transform, so the template's own Start finds this
            // Equipment as its owner and applies its effects against this equipment's Source.
            for (int i = 0; i < m_traitTemplatePrefabs.Length; i++)
            {
                ObjectUtils.Instantiate(m_traitTemplatePrefabs[i], transform);
            }
        }
        //if we are attached to animated prop
        else
        {
            AnimatedProp prop = ObjectUtils.GetParent<AnimatedProp>(transform.parent);

            if (m_modelPrefab != null)
            {
                var attachNode = prop.Model.FindAttachNode(m_modelAttach);
                m_model = Model.Create(m_modelPrefab, attachNode);
            }

            // activate effects when the model is created
            if (m_effectSet != null)
            {
                m_effectSet.Init();
            }
        }
    }

    private void OnDestroy()
    {
        if (m_model != null)
        {
            // This removes the model instance that Start created. m_model stays null when there is
            // no model prefab or Start never ran.
            Destroy(m_model.gameObject);
        }
    }


    // Equipment Interface -----------------------------------------------------

    /// <summary>
    /// Get the equipment class type based on the EquipmentType enum.
    /// </summary>
    public static System.Type GetTypeFromEquipmentType(EquipmentType a_equipmentType)
    {
        System.Type type = null;
        // Unused1 and Unused2 return null, and callers such as the shop skip null types. A value
        // outside the enum throws.
        switch (a_equipmentType)
        {
            case EquipmentType.Weapon:
                type = typeof(Weapon);
                break;
            case EquipmentType.Shield:
                type = typeof(Shield);
                break;
            case EquipmentType.Armour:
                type = typeof(Armour);
                break;
            case EquipmentType.Helm:
                type = typeof(Helm);
                break;
            case EquipmentType.Gloves:
                type = typeof(Gloves);
                break;
            case EquipmentType.Artifact:
                type = typeof(Artifact);
                break;
            case EquipmentType.Trinket:
                type = typeof(Trinket);
                break;
            case EquipmentType.Unused1:
            case EquipmentType.Unused2:
                break;
            default:
                throw new System.ArgumentOutOfRangeException("a_equipmentType");
        }
        return type;
    }

    public static void ShowCard(ICombatEffectContainer a_container)
    {
        // This resolves the top container first, so an effect nested under a template still leads
        // back to the equipment. When the top container is not itself Equipment, the Equipment
        // component on the same object is used.
        ICombatEffectContainer container = CombatUtils.GetTopContainer(a_container);
        Equipment equipment = container as Equipment;
        if (equipment == null)
        {
            equipment = (container as MonoBehaviour).GetComponent<Equipment>();
        }
        if (equipment != null && equipment.Card != null)
        {
            equipment.Card.PlayShowEffects();
        }
    }

    // ICombatEffectContainer Implementation -----------------------------------

    #region ICombatEffectContainer implementation

    public Targetable Source { get { return Targetable; } }
    /// <summary>
    /// This falls back to the controller's model when no model prefab was spawned.
    /// </summary>
    public Model Model { get { return m_model != null ? m_model : Controller.Model; } }
    public EffectSet EffectSet { get { return m_effectSet != null ? m_effectSet : Controller.EffectSet; } }
    /// <summary>
    /// The combat effects are the CombatEffect children of the m_attributes transform.
    /// </summary>
    public IEnumerable<CombatEffect> CombatEffects { get { return ObjectUtils.GetChildren<CombatEffect>(m_attributes); } }
    public CombatSourceInfo CombatSourceInfo { get { return null; } }
    public CombatCategory Category { get { return default(CombatCategory); } }
    public CombatStage Stage { get { return default(CombatStage); } }

    public bool IsBlockable { get { return false; } }
    public bool IsInterceptable { get { return false; } }

    #endregion // ICombatEffectContainer implementation
}
