/*
 * Spawns one or more CombatProxy instances when applied, and also acts as the
 * ICombatEffectContainer for the effects nested under it. Apply gets a base position, rotation and
 * attach transform from GetProxyInfo once. It then creates m_quantity proxies, spacing their
 * offsets and yaw angles evenly across the configured ranges. Each proxy is moved to the
 * configured layer, optionally attached, engaged with this container and counted in m_count.
 * Model, EffectSet, source info, category and stage are passed through from this effect's own
 * Container; blockability, interceptability and the child effects come from this object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Creates a proxy when applied.
/// </summary>
public class CombatEffectProxy : CombatEffect, ICombatEffectContainer
{
  /// <summary>
  /// Picks the transform that GetProxyInfo takes position and rotation from; Origin means the
  /// origin transform of the apply context.
  /// </summary>
  private enum Placement
  {
    Origin,
    Source,
    Target
  }

  [SerializeField]
  private CombatProxy m_proxy = null;

  [SerializeField]
  private Transform m_filters = null;

  /// <summary>
  /// Number of proxies spawned by each Apply; zero or a negative value spawns none.
  /// </summary>
  [SerializeField]
  private int m_quantity = 1;

  /// <summary>
  /// Lower and upper yaw angle in degrees about each proxy's up axis, spread evenly from x to y
  /// across the proxies.
  /// </summary>
  [SerializeField]
  private Vector2 m_spread = new Vector2(0.0f, 0.0f);

  /// <summary>
  /// Lower and upper local offset along X, spread across the proxies in the same way as m_spread;
  /// m_offsetY and m_offsetZ work alike.
  /// </summary>
  [SerializeField]
  private Vector2 m_offsetX = new Vector2(0.0f, 0.0f);

  [SerializeField]
  private Vector2 m_offsetY = new Vector2(0.0f, 0.0f);

  [SerializeField]
  private Vector2 m_offsetZ = new Vector2(0.0f, 0.0f);

  [SerializeField]
  private Placement m_placement = Placement.Origin;

  /// <summary>
  /// Layer name applied to each proxy and all its children; null or empty falls back to the layer
  /// named "Proxy".
  /// </summary>
  [SerializeField]
  private string m_layer = null;

  /// <summary>
  /// Attach node name searched on the placement transform's model, and also the node passed to
  /// Attach when m_isAttached is set.
  /// </summary>
  [SerializeField]
  private string m_node = null;

  /// <summary>
  /// When set, the prefab comes from the Source's AIController instead of m_proxy.
  /// </summary>
  [SerializeField]
  private bool m_useTemplateProxy = false;

  /// <summary>
  /// When there is both a node and a placement transform, takes X from the placement object rather
  /// than from the node; m_useObjectY and m_useObjectZ do the same for Y and Z.
  /// </summary>
  [SerializeField]
  private bool m_useObjectX = false;

  [SerializeField]
  private bool m_useObjectY = false;

  [SerializeField]
  private bool m_useObjectZ = false;

  /// <summary>
  /// Used only when not aiming at the target: takes the placement object's rotation instead of the
  /// node's, and m_useIdentityRotation overrides both.
  /// </summary>
  [SerializeField]
  private bool m_useObjectRotation = false;

  [SerializeField]
  private bool m_useIdentityRotation = false;

  /// <summary>
  /// Random Euler ranges in degrees, applied after all other rotation rules; they are drawn once
  /// per Apply, so every proxy from one Apply shares the same jitter.
  /// </summary>
  [SerializeField]
  private Vector2 m_randomPitch = new Vector2(0.0f, 0.0f);

  [SerializeField]
  private Vector2 m_randomYaw = new Vector2(0.0f, 0.0f);

  [SerializeField]
  private Vector2 m_randomRoll = new Vector2(0.0f, 0.0f);

  [SerializeField]
  private bool m_aimAtTarget = false;

  [SerializeField]
  private bool m_clearPitch = false;

  [SerializeField]
  private bool m_clearYaw = false;

  [SerializeField]
  private bool m_clearRoll = false;

  [SerializeField]
  private bool m_isAttached = false;

  [SerializeField]
  private bool m_isManagedBySourceLifetime = false;

  [SerializeField]
  private bool m_isManagedByActionLifetime = false;

  [SerializeField]
  private bool m_isBlockable = false;

  [SerializeField]
  private bool m_isInterceptable = false;

  [SerializeField]
  private bool m_ignoreShowCard = false;

  /// <summary>
  /// Increases by one for each proxy spawned and is not reset in this class.
  /// </summary>
  private int m_count = 0;

  public int Count { get { return m_count; } }

  public bool IsManagedBySourceLifetime { get { return m_isManagedBySourceLifetime; } }

  public bool IsManagedByActionLifetime { get { return m_isManagedByActionLifetime; } }

  public bool IgnoreShowCard { get { return m_ignoreShowCard; } }

  /// <summary>
  /// Throws InvalidOperationException when m_useTemplateProxy is set and the Source has no
  /// AIController; it is read again for each proxy spawned.
  /// </summary>
  public CombatProxy ProxyPrefab
  {
    get
    {
      if (this.m_useTemplateProxy)
      {
        AIController aiController = this.Source.GetComponent<AIController>();
        if (aiController != null)
          return aiController.DefaultProxy;
      }
      else
        return this.m_proxy;
      throw new InvalidOperationException();
    }
  }

  private IEnumerable<CombatFilter> Filters
  {
    get
    {
      return ObjectUtils.GetChildren<CombatFilter>(this.m_filters != null ? this.m_filters : this.transform);
    }
  }

  /// <summary>
  /// Runs each filter with this object as the container; returns true when there are no filters and
  /// false at the first one that fails.
  /// </summary>
  public bool CheckFilters(Targetable a_target)
  {
    IEnumerable<CombatFilter> filters = this.Filters;
    int count = filters.Count<CombatFilter>();
    for (int index = 0; index < count; ++index)
    {
      if (!filters.ElementAt<CombatFilter>(index).DoCheck(this, a_target))
        return false;
    }
    return true;
  }

  protected override void Apply(CombatEffect.ApplyContext a_context)
  {
    // The base Apply runs before any proxy is spawned.
    base.Apply(a_context);
    Vector3 position;
    Quaternion rotation;
    Transform attachTransform;
    this.GetProxyInfo(a_context.Target, a_context.Origin, out position, out rotation, out attachTransform);
    // Example: m_quantity 3 with m_spread (-30, 30) gives a step of 60 × 1/2 = 30, so the angles
    // are -30, 0 and 30.
    float spreadRange = this.m_spread.y - this.m_spread.x;
    float spreadStep = 0.0f;
    Vector3 offsetRange = new Vector3(this.m_offsetX.y - this.m_offsetX.x, this.m_offsetY.y - this.m_offsetY.x, this.m_offsetZ.y - this.m_offsetZ.x);
    Vector3 offsetStep = Vector3.zero;
    // With a single proxy the steps stay zero, so that proxy uses the lower bound of every range.
    if (this.m_quantity > 1)
    {
      float stepFraction = 1f / (float) (this.m_quantity - 1);
      spreadStep = spreadRange * stepFraction;
      offsetStep = new Vector3(offsetRange.x * stepFraction, offsetRange.y * stepFraction, offsetRange.z * stepFraction);
    }
    for (int index = 0; index < this.m_quantity; ++index)
    {
      CombatProxy combatProxy = UnityEngine.Object.Instantiate(this.ProxyPrefab, position, rotation) as CombatProxy;
      ObjectUtils.SetLayerRecursively(combatProxy.gameObject, LayerMask.NameToLayer(string.IsNullOrEmpty(this.m_layer) ? "Proxy" : this.m_layer));
      float offsetX = this.m_offsetX.x + offsetStep.x * (float) index;
      float offsetY = this.m_offsetY.x + offsetStep.y * (float) index;
      float offsetZ = this.m_offsetZ.x + offsetStep.z * (float) index;
      // Translate with no space argument moves in the proxy's local space, so the offsets follow
      // the rotation from GetProxyInfo.
      combatProxy.transform.Translate(offsetX, offsetY, offsetZ);
      float angle = this.m_spread.x + spreadStep * (float) index;
      // A zero angle leaves the facing as it is; otherwise forward is turned about the proxy's own
      // up axis and the proxy is made to look along the result.
      if (angle != 0.0f)
      {
        Vector3 direction = Quaternion.AngleAxis(angle, combatProxy.transform.up) * combatProxy.transform.forward;
        combatProxy.transform.LookAt(combatProxy.transform.position + direction);
      }
      if (this.m_isAttached)
        combatProxy.Attach(attachTransform, this.m_node);
      // Passes this object as the container, so the proxy sees this effect's blockable and
      // interceptable settings.
      combatProxy.Engage(this, a_context.Target, a_context.Origin);
      ++this.m_count;
    }
  }

  /// <summary>
  /// Starts from the target point and the identity rotation, then applies placement, node lookup,
  /// per-axis position choice, aiming, axis clearing and random jitter, in that order.
  /// </summary>
  private void GetProxyInfo(CombatTarget a_target, Transform a_origin, out Vector3 a_position, out Quaternion a_rotation, out Transform a_transform)
  {
    a_position = a_target.Position;
    a_rotation = Quaternion.identity;
    a_transform = null;
    Transform placementTransform = null;
    switch (this.m_placement)
    {
      case Placement.Origin:
        placementTransform = a_origin;
        break;
      case Placement.Source:
        placementTransform = this.Source.transform;
        break;
      case Placement.Target:
        // With no Targetable the placement stays null, so the position stays at the target point
        // and the rotation stays at identity unless m_aimAtTarget is set.
        if (a_target.Targetable != null)
        {
          placementTransform = a_target.Targetable.transform;
          break;
        }
        break;
    }
    a_transform = placementTransform;
    // Swaps the placement for the named attach node on its model, but only when a model is found
    // for the placement.
    if (!string.IsNullOrEmpty(this.m_node) && a_transform != null)
    {
      Model model = ModelUtils.GetModel<Transform>(a_transform);
      if (model != null)
        a_transform = model.FindAttachNode(this.m_node);
    }
    if (a_transform != null && placementTransform != null)
    {
      a_position.x = this.m_useObjectX ? placementTransform.position.x : a_transform.position.x;
      a_position.y = this.m_useObjectY ? placementTransform.position.y : a_transform.position.y;
      a_position.z = this.m_useObjectZ ? placementTransform.position.z : a_transform.position.z;
    }
    if (this.m_aimAtTarget)
    {
      Vector3 aimPoint = a_target.Position;
      if (a_target.Targetable != null)
        aimPoint = a_target.Targetable.AimTransform.position;
      // If the aim point almost coincides with the spawn point, the normalized vector is too short
      // to use, so the placement's forward takes its place when a placement exists.
      Vector3 forward = (aimPoint - a_position).normalized;
      if (placementTransform != null && forward.magnitude < 0.1f)
        forward = placementTransform.forward;
      a_rotation = Quaternion.LookRotation(forward);
    }
    else if (a_transform != null && placementTransform != null)
      a_rotation = this.m_useIdentityRotation ? Quaternion.identity : (this.m_useObjectRotation ? placementTransform.rotation : a_transform.rotation);
    // Example: with m_clearPitch and m_clearRoll set, Euler angles (20, 90, 5) become (0, 90, 0).
    if (this.m_clearPitch || this.m_clearYaw || this.m_clearRoll)
    {
      Vector3 eulerAngles = a_rotation.eulerAngles;
      a_rotation = Quaternion.Euler(!this.m_clearPitch ? eulerAngles.x : 0.0f, !this.m_clearYaw ? eulerAngles.y : 0.0f, this.m_clearRoll ? 0.0f : eulerAngles.z);
    }
    float pitch = UnityEngine.Random.Range(this.m_randomPitch.x, this.m_randomPitch.y);
    float yaw = UnityEngine.Random.Range(this.m_randomYaw.x, this.m_randomYaw.y);
    float roll = UnityEngine.Random.Range(this.m_randomRoll.x, this.m_randomRoll.y);
    Quaternion jitter = Quaternion.Euler(pitch, yaw, roll);
    // The jitter is multiplied on the left, so it turns the base rotation about world axes.
    a_rotation = jitter * a_rotation;
  }

  public override string ToString()
  {
    // Describes the prefab followed by the child effects that this object contains.
    string[] effectNames = this.CombatEffects.Select<CombatEffect, string>(e => e.ToString()).ToArray<string>();
    return string.Format("{0}: {1}", this.ProxyPrefab.ToString(), string.Join(", ", effectNames));
  }

  /// <summary>
  /// Passed through from this effect's own Container, like EffectSet, CombatSourceInfo, Category
  /// and Stage below.
  /// </summary>
  public Model Model
  {
    get
    {
      return this.Container.Model;
    }
  }

  public EffectSet EffectSet
  {
    get
    {
      return this.Container.EffectSet;
    }
  }

  public IEnumerable<CombatEffect> CombatEffects
  {
    get
    {
      return ObjectUtils.GetChildren<CombatEffect>(this.transform);
    }
  }

  public CombatSourceInfo CombatSourceInfo
  {
    get
    {
      return this.Container.CombatSourceInfo;
    }
  }

  public CombatCategory Category
  {
    get
    {
      return this.Container.Category;
    }
  }

  public CombatStage Stage
  {
    get
    {
      return this.Container.Stage;
    }
  }

  public bool IsBlockable
  {
    get
    {
      return this.m_isBlockable;
    }
  }

  public bool IsInterceptable
  {
    get
    {
      return this.m_isInterceptable;
    }
  }

  /// <summary>
  /// Explicit interface member that returns the Source inherited from CombatEffect.
  /// </summary>
  Targetable ICombatEffectContainer.Source
  {
    get
    {
      return this.Source;
    }
  }
}
