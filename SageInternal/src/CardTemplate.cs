/* Background MonoBehaviour for Card. Handles method calls for card related changes. */
using UnityEngine;
using System.Collections;

/// <summary>
/// Holds the card's widget references and exposes them as setters; each setter checks that its
/// reference is assigned, so a prefab that lacks a widget ignores that property.
/// </summary>
public class CardTemplate : Model
{

    [SerializeField]
    protected UITexture m_art = null;            // Texture that will hold the Card Display Art.
    [SerializeField]
    private UITexture m_border = null;           // Texture that will hold the Card Border image.
    [SerializeField]
    private UITexture m_backArt = null;          // Texture that will hold the Card Back image.
    [SerializeField]
    private UILabel m_title = null;              // Label that will hold the Card Title text.
    [SerializeField]
    private GameObject m_hightlightSprite;
    [SerializeField]
    private GameObject m_selectedSprite;

    [SerializeField]
    private UILabel m_counter = null;

    [SerializeField]
    private GameObject m_newHighlightSprite;
    [SerializeField]
    private GameObject m_new;

    [SerializeField]
    private UISprite m_pinned;

    [SerializeField]
    private EffectSet m_effectSet = null;

    [SerializeField]
    private MeshRenderer m_cardMesh = null;
    [SerializeField]
    private Material[] m_cardMaterials = null;
    [SerializeField]
    private Material m_darkenMaterial = null;

    [SerializeField]
    private UITexture m_tokenSprite = null;
    [SerializeField]
    private float m_fadeDuration = 2f;

    [SerializeField]
    private UITexture m_dealersMark;

    /// <summary>
    /// Captured in Awake from the back art, so callers can read DefaultBackColour to restore the
    /// colour after setting BackArtColour.
    /// </summary>
    private Color m_defaultBackArtColour;

    /// <summary>
    /// The material picked in Awake; Darken restores it when set to false.
    /// </summary>
    private Material m_cardMaterial = null;

    private UIPanel m_panel;

    /// <summary>
    /// Created on the first PulseCounter call and restarted on later calls, not rebuilt.
    /// </summary>
    private GoTween m_counterTween = null;

	/// <summary>
	/// The token fade-out tween; it is destroyed before another is started, so only one tween
	/// drives the sprite at a time.
	/// </summary>
	private GoTween m_tokenTween = null;

    virtual public string Title
    {
        set
        {
            if (m_title != null)
            {
                UIUtils.SetLabelText(m_title, value);
            }
        }
    }



    public bool Highlight
    {
        set
        {
            if(m_hightlightSprite)
            {
                m_hightlightSprite.SetActive(value);               
            }
        }
    }
    public bool Selected
    {
        set
        {
            if (m_selectedSprite)
            {
                m_selectedSprite.SetActive(value);
            }
        }
    }

    public bool NewHighlight
    {
        set
        {
            if (m_newHighlightSprite)
            {
                m_newHighlightSprite.SetActive(value);
            }
        }
    }

    /// <summary>
    /// A null material hides the widget and leaves its old material in place; a non-null material
    /// enables it again.
    /// </summary>
    public Material Art
    {
        get 
        {
            return m_art ? m_art.material : null;
        }
        set
        {
            if(m_art)
            {
                if (value != null)
                {
                    m_art.enabled = true;
                    m_art.material = value;
                }
                else
                {
                    m_art.enabled = false;
                }
            }
        }
    }

    public Material Border
    {
        set
        {
            if (m_border)
            {
                if (value != null)
                {
                    m_border.enabled = true;
                    m_border.material = value;
                }
                else
                {
                    m_border.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Unlike Art, a null value deactivates the whole GameObject, and a later non-null value only
    /// swaps the material without reactivating it.
    /// </summary>
    public Material BackArt
    {
        set
        {
            if (m_backArt)
            {
                if (value != null)
                {
                    m_backArt.material = value;
                }
                else
                {
                    m_backArt.gameObject.SetActive(false);
                }
            }
        }
    }
    public Color BackArtColour
    {
        set
        {
            if (m_backArt)
            {
                m_backArt.color = value;
            }
        }
    }

    public bool New
    {
        set
        {
            if (m_new != null)
            {
                m_new.SetActive(value);
            }
        }
    }
    public bool Pinned
    {
        set
        {
            if (m_pinned != null)
            {
                m_pinned.gameObject.SetActive(value);
            }
        }
    }

    public string Counter
    {
        set
        {
            if(m_counter)
            {
                m_counter.text = value;
            }
        }
    }

    public Color DefaultBackColour
    {
        get
        {
            return m_defaultBackArtColour;
        }
    }

    /// <summary>
    /// Uses the legacy animation shortcut, which is null when the object has no Animation
    /// component.
    /// </summary>
    public Animation Animation
    {
        get
        {
            return animation;
        }
    }

    public EffectSet EffectSet
    {
        get
        {
            return m_effectSet;
        }
    }

    public UIPanel Panel
    {
        get
        {
            return m_panel;
        }
    }

    /// <summary>
    /// Needs both the darken material and the mesh; false restores the material chosen in Awake,
    /// not whatever the mesh held before.
    /// </summary>
    public bool Darken
    {
        set
        {
            if (m_darkenMaterial != null && m_cardMesh != null)
            {
                if (value)
                {
                    m_cardMesh.material = m_darkenMaterial;
                }
                else
                {
                    m_cardMesh.material = m_cardMaterial;
                }
            }
        }
    }

    /// <summary>
    /// A null value fades the sprite's alpha to 0 over one second and clears the material only when
    /// the fade completes; a non-null value cancels any pending fade and assigns the material at
    /// once.
    /// </summary>
    public Material TokenSprite
    {
        set
        {
            if(m_tokenSprite != null)
            {
                System.Action<AbstractGoTween> action = (a) =>
                {
                    m_tokenSprite.material = value;
                };

                if(value == null)
                {
                    if(m_tokenTween != null)
                    {
                        m_tokenTween.destroy();
                    }

                    // The false argument makes 0 an absolute alpha target rather than an offset
                    // from the current alpha.
                    m_tokenTween = Go.to(m_tokenSprite, 1f, new GoTweenConfig()
                        .floatProp("alpha", 0f, false)
                        .setEaseType(GoEaseType.CubicIn)
                        .onComplete(action));
                }
                else
                {
                    if(m_tokenTween != null)
                    {
                        m_tokenTween.destroy();
                        m_tokenTween = null;
                    }
                    action.Invoke(null);
                }

            }
        }
    }

    public Material DealersMark
    {
        set
        {
            if(m_dealersMark != null)
            {
                if(value != null)
                {
                    m_dealersMark.gameObject.SetActive(true);
                    m_dealersMark.material = value;
                }
                else
                {
                    m_dealersMark.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Every indicator starts hidden, and the null DealersMark deactivates the mark's GameObject.
    /// </summary>
    private void Awake()
    {

        m_panel = GetComponent<UIPanel>();

        Highlight = false;
        Selected = false;
        NewHighlight = false;
        New = false;
        Pinned = false;
        DealersMark = null;

        if (m_backArt)
        {
            m_defaultBackArtColour = m_backArt.color;
        }

        if (m_cardMesh != null)
        {
            if (m_cardMaterials != null && m_cardMaterials.Length > 0)
            {
                // The int overload of Random.Range excludes its maximum, so three materials give
                // index 0, 1 or 2.
                m_cardMaterial = m_cardMaterials[Random.Range(0, m_cardMaterials.Length)];
                m_cardMesh.material = m_cardMaterial;
            }
            else 
            {
                // The mesh keeps its existing material, and it is stored so that Darken can
                // restore it.
                m_cardMaterial = m_cardMesh.material;
            }
        }

        if (m_effectSet != null)
        {
            m_effectSet.Init();
        }
    }

    /// <summary>
    /// Coroutine that collects child widgets once, including inactive ones, then sets each widget's
    /// alpha to 1 minus timer over duration each frame and keeps its RGB; with a duration of 2 and
    /// a timer of 0.5 the alpha is 0.75.
    /// </summary>
    public IEnumerator FadeOut()
    {
        float timer = 0f;

        UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);

        while (timer <= m_fadeDuration)
        {
            float alpha = Mathf.Lerp(1f, 0f, timer / m_fadeDuration);

            foreach (UIWidget widget in widgets)
            {
                Color colour = widget.color;
                colour.a = alpha;
                widget.color = colour;
            }

            timer += Time.deltaTime;

            yield return null;
        }
    }

    /// <summary>
    /// Scales the counter to 2 over 2 seconds with a BackOut ease; unlike the Counter setter, it
    /// needs m_counter to be assigned.
    /// </summary>
    public void PulseCounter()
    {
        if (m_counterTween != null)
        {
            m_counterTween.restart();

        }
        else
        {
            m_counterTween = Go.to(m_counter.transform, 2f, new GoTweenConfig()
            .scale(2f)
            .setEaseType(GoEaseType.BackOut));
        }
    }
}
