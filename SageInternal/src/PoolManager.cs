/*
 * Recycles copies of prefabs. A PoolManager keeps one Pool per prefab, either registered from the
 * pools under it at Awake or created on first lookup. Each Pool keeps its free objects as inactive
 * children of its own transform. Get hands out the first child, or instantiates a new copy when
 * there is none. Free parents an object back under the pool and deactivates it. A PoolItem
 * attached at creation records the source prefab, so an object can find its pool again and Get can
 * return the same kind of Object the prefab is.
 */
using System.Collections.Generic;
using UnityEngine;

using Object = UnityEngine.Object;

public class Pool : MonoBehaviour
{
    #region Inspector fields

    [SerializeField]
    private Object m_prefab;

    #endregion

    #region Properties

    public Object Prefab
    {
        get { return m_prefab; }
        set { m_prefab = value; }
    }

    /// <summary>
    /// The prefab may be a GameObject or a component on one; its GameObject's transform supplies
    /// the local pose and scale given to handed-out objects.
    /// </summary>
    private Transform PrefabTransform
    {
        get
        {
            GameObject prefabGo = m_prefab as GameObject;
            if (prefabGo == null)
                prefabGo = (m_prefab as Component).gameObject;
            return prefabGo.transform;
        }
    }

    #endregion

    #region Public methods

    public Object Get()
    {
        return Get(null, Vector3.zero, Quaternion.identity);
    }

    public Object Get(Vector3 a_position, Quaternion a_rotation)
    {
        return Get(null, a_position, a_rotation);
    }

    public Object Get(Transform a_parent)
    {
        return Get(a_parent, a_parent.position, a_parent.rotation);
    }

    private Object Get(Transform a_parent, Vector3 a_position, Quaternion a_rotation)
    {
        // Free objects are the pool's children, and handed-out objects are reparented away, so
        // zero children means nothing is available and a new copy must be made.
        if (transform.childCount == 0)
        {
            Object obj = Object.Instantiate(m_prefab, a_position, a_rotation);
            GameObject go = obj as GameObject;
            if (go == null)
                go = (obj as Component).gameObject;
            go.transform.parent = a_parent;
            if (a_parent != null)
            {
                Transform prefabTransform = PrefabTransform;
                go.transform.localPosition = prefabTransform.localPosition;
                go.transform.localRotation = prefabTransform.localRotation;
                go.transform.localScale = prefabTransform.localScale;
            }
            // Objects with a TrailRenderer anywhere in their hierarchy get no PoolItem, so they
            // carry no record of this prefab.
            if (go.GetComponentInChildren<TrailRenderer>() == null)
            {
                PoolItem poolItem = go.AddComponent<PoolItem>();
                poolItem.Prefab = m_prefab;
            }
            return obj;
        }
        Transform child = transform.GetChild(0);
        child.parent = a_parent;
        if (a_parent != null)
        {
            Transform prefabTransform = PrefabTransform;
            child.localPosition = prefabTransform.localPosition;
            child.localRotation = prefabTransform.localRotation;
            child.localScale = prefabTransform.localScale;
        }
        else
        {
            // With no parent the caller's world pose is applied, while scale is reset from the
            // prefab so a previous parent's scaling does not carry over.
            child.position = a_position;
            child.rotation = a_rotation;
            child.localScale = PrefabTransform.localScale;
        }
        child.gameObject.SetActive(true);
        PoolItem comp = child.GetComponent<PoolItem>();
        OnReuseObject(comp.gameObject);
        // Returns the same kind of Object the first Instantiate gave: the GameObject for a
        // GameObject prefab, otherwise the child's component of the prefab's type, such as a
        // script the prefab was referenced through.
        return comp.Prefab as GameObject == null
               ? (Object)child.GetComponent(comp.Prefab.GetType())
               : child.gameObject;
    }

    /// <summary>
    /// Accepts the GameObject or any component on it; the object must carry a PoolItem, and
    /// becoming an inactive child of this pool makes it available to Get again.
    /// </summary>
    public void Free(Object a_obj)
    {
        GameObject go = a_obj as GameObject;
        if (go == null)
            go = (a_obj as Component).gameObject;
        PoolItem poolItem = go.GetComponent<PoolItem>();
        ObjectUtils.SetParent(poolItem, transform);
        poolItem.gameObject.SetActive(false);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Walks depth-first, children before their parent, so every particle effect in a reused object
    /// restarts with no particles left from its last use.
    /// </summary>
    private void OnReuseObject(GameObject obj)
    {
        foreach (Transform child in obj.transform)
        {
            OnReuseObject(child.gameObject);
        }

        ParticleEmitter particleEmitter = obj.GetComponent<ParticleEmitter>();
        if (particleEmitter != null)
        {
            particleEmitter.ClearParticles();
        }
        ParticleSystem particleSystem = obj.GetComponent<ParticleSystem>();
        if (particleSystem != null)
        {
            particleSystem.Stop();
            particleSystem.Clear();
            particleSystem.Play();
        }
    }

    #endregion
}

public class PoolItem : MonoBehaviour
{
    #region Private fields

    private Object m_prefab;

    #endregion

    #region Properties

    public Object Prefab
    {
        get { return m_prefab; }
        set { m_prefab = value; }
    }

    #endregion

    #region Public methods

    public void Free()
    {
        if (PoolManager.Instance != null && m_prefab != null)
        {
            PoolManager.Instance[m_prefab].Free(gameObject);
        }
    }

    #endregion
}

public class PoolManager : MonoBehaviour
{
    #region Private fields

    private static PoolManager m_instance;

    private Dictionary<Object, Pool> m_poolsByPrefab = new Dictionary<Object, Pool>();

    #endregion

    #region Properties

    public static PoolManager Instance { get { return m_instance; } }

    /// <summary>
    /// On the first request for a prefab, builds a pool on a new GameObject named after it and
    /// parents it under this manager, so later lookups get the same pool.
    /// </summary>
    public Pool this[Object a_prefab]
    {
        get
        {
            Pool pool;
            if (!m_poolsByPrefab.TryGetValue(a_prefab, out pool))
            {
                GameObject poolGo = new GameObject("Pool (" + a_prefab.name + ")");
                pool = poolGo.AddComponent<Pool>();
                pool.Prefab = a_prefab;
                ObjectUtils.SetParent(pool, transform);
                m_poolsByPrefab.Add(a_prefab, pool);
            }
            return pool;
        }
    }

    #endregion

    #region Unity handlers

    /// <summary>
    /// Registers pools already placed under the manager; Dictionary.Add throws if two of them share
    /// a prefab.
    /// </summary>
    private void Awake()
    {
        m_instance = this;
        foreach(Pool pool in transform.GetComponentsInChildren<Pool>())
        {
            m_poolsByPrefab.Add(pool.Prefab, pool);
        }
    }

    private void OnDestroy()
    {
        m_instance = null;
    }
    #endregion
}
