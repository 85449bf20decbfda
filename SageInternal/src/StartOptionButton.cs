/*
 * Menu button that swaps between selected and unselected sprites as its selectable's selection
 * changes, and forwards clicks to OnClickEvent. It slides between a show and a hide local
 * position. Show and Hide act only on a change of state and toggle the collider so a hidden button
 * can't be hit. Both go through MoveTo, which destroys any running tween before moving.
 */
using UnityEngine;

public class StartOptionButton : MonoBehaviour
{
    public delegate void ClickHandler();

    [SerializeField]
    private UISelectableItem m_selectable;
    [SerializeField]
    private UISprite m_selectedSprite;
    [SerializeField]
    private UISprite m_unselectedSprite;
    [SerializeField]
    private Vector3 m_showPos;
    [SerializeField]
    private Vector3 m_hidePos;

    private GoTween m_tween;
    /// <summary>
    /// Starts true so that Hide(true) in Awake runs and snaps the button to its hide position.
    /// </summary>
    private bool m_isShowing = true;

    public ClickHandler OnClickEvent { get; set; }

    public System.Action<UISelectable> CancelAction
    {
        set { m_selectable.CancelAction = value; }
    }

    public UISelectableItem Selectable
    {
        get { return m_selectable; }
    }

    /// <summary>
    /// Null until the first animated move, and may hold a finished or destroyed tween.
    /// </summary>
    public GoTween Tween
    {
        get { return m_tween; }
    }

    private void Awake()
    {
        m_selectable.OnSelectEvent += OnSelected;
        m_selectable.ClickAction = OnClicked;

        // Applies the unselected sprites before any selection event arrives.
        OnSelected( m_selectable, false );

        Hide( true );
    }

    private void OnSelected( UISelectable a_selectable, bool a_selected )
    {
        m_selectedSprite.enabled = a_selected;
        m_unselectedSprite.enabled = !a_selected;
    }

    private void OnClicked( UISelectable a_selectable )
    {
        if( OnClickEvent != null )
        {
            OnClickEvent();
        }
    }

    public void Show()
    {
        if( !m_isShowing )
        {
            collider.enabled = true;
            MoveTo( m_showPos );

            m_isShowing = true;
        }
    }

    public void Hide( bool a_instant = false )
    {
        if( m_isShowing )
        {
            collider.enabled = false;
            MoveTo( m_hidePos, a_instant );

            m_isShowing = false;
        }
    }

    private void MoveTo( Vector3 a_localPos, bool a_instant = false )
    {
        if( m_tween != null )
        {
            m_tween.destroy();
        }

        if( a_instant )
        {
            transform.localPosition = a_localPos;
        }
        else
        {
            // Animated moves take 0.5 s with QuintInOut easing.
            m_tween = Go.to( transform, 0.5f, new GoTweenConfig().localPosition( a_localPos ).setEaseType( GoEaseType.QuintInOut ) );
        }
    }
}
