/*
 * Pools floating texts behind a static instance. Awake prebuilds a fixed number of inactive
 * copies. Create takes one from the free list, or steals the oldest active one when none are free,
 * then resets, configures and tracks it. Destroy deactivates a text and returns it to the free
 * list. GetDirection supplies random launch directions that alternate sides, separately for enemy
 * and player categories.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FloatingTextManager : MonoBehaviour
{
    [SerializeField]
    private bool m_enabled = true;
    [SerializeField]
    private int m_poolSize = 20;
    [SerializeField]
    private FloatingText.Configuration[] m_floatingTextConfig;
    [SerializeField]
    private FloatingText m_floatingTextPrefab;

    public static FloatingTextManager Instance
    {
        get { return m_instance; }
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy.
    /// </summary>
    private static FloatingTextManager m_instance;

    /// <summary>
    /// Active texts in the order they were handed out, with the oldest at index 0.
    /// </summary>
    private List<FloatingText> m_used;
    private List<FloatingText> m_freeList;

    /// <summary>
    /// Holds the side, +1 or -1, toward which the next text of its group drifts.
    /// </summary>
    private class CategoryState
    {
        public CategoryState()
        {
            LastSign = 1;
        }

        public float LastSign;
    }

    private CategoryState m_enemyCategoryState = new CategoryState();
    private CategoryState m_playerCategoryState = new CategoryState();

    void Awake()
    {
        m_instance = this;

        m_used = new List<FloatingText>(m_poolSize);
        m_freeList = new List<FloatingText>(m_poolSize);
        for (int i = 0; i < m_poolSize; i++)
        {
            FloatingText instance = Instantiate(m_floatingTextPrefab) as FloatingText;
            instance.gameObject.SetActive(false);
            instance.transform.parent = transform;
            m_freeList.Add(instance);
        }
    }

    void OnDestroy()
    {
        m_instance = null;
    }

    void Start()
    {
    }

    public FloatingText Create(FloatingText.Category a_category, Vector3 a_worldPosition)
    {
        FloatingText instance = null;
        // When disabled, no text is created and null is returned.
        if (m_enabled)
        {
            if (m_freeList.Count > 0)
            {
                instance = m_freeList[m_freeList.Count - 1];
                m_freeList.RemoveAt(m_freeList.Count - 1);
            }

            // Out of free instances, recycle used instance.
            if (instance == null)
            {
                // Index 0 is the text that has been active longest.
                instance = m_used[0];
                m_used.RemoveAt(0);
            }

            instance.gameObject.SetActive(true);

            instance.Reset();
            instance.WorldPosition = a_worldPosition;
            // Order matters: Reset zeroes motion and sets placeholder colour, so Config must come
            // after it or its velocity and colour would be wiped.
            instance.Config = m_floatingTextConfig[(int)a_category];

            m_used.Add(instance);
        }
        return instance;
    }

    public void Destroy(FloatingText a_floatingText)
    {
        a_floatingText.gameObject.SetActive(false);
        m_used.Remove(a_floatingText);
        m_freeList.Add(a_floatingText);
    }

    public Vector3 GetDirection(FloatingText.Category a_category)
    {
        CategoryState state = m_enemyCategoryState;
        // Depends on enum order: PlayerDamage and later values use the player state.
        if (a_category >= FloatingText.Category.PlayerDamage)
        {
            state = m_playerCategoryState;
        }

        // The angle is measured from straight up and lies between 30 and 150 degrees, so y runs
        // from about 0.87 down to -0.87 while x takes the side's sign. For example, 60 degrees
        // gives (±0.87, 0.5, 0).
        float angle = UnityEngine.Random.Range(30.0f, 150.0f) * Mathf.Deg2Rad; 
        float x = Mathf.Sin(angle) * state.LastSign;
        float y = Mathf.Cos(angle);
        float z = 0.0f;

        // Flips the side so consecutive texts of the same group launch in opposite directions.
        state.LastSign *= -1;

        return new Vector3(x, y, z);
    }
}
