using UnityEngine;

/// <summary>
/// Visualizes input select buttons based on the current controller
/// </summary>
public class UIInputSelect : MonoBehaviour
{
    [SerializeField]
    private Transform m_gamepadControls = null;              // Root input sprite for gamepad
    [SerializeField]
    private Transform m_keyboardControls = null;             // Root input sprite for keyboard

    /// <summary>
    /// Initialize references
    /// </summary>
    void Awake()
    {
        // Subscribed in Awake and removed only in OnDestroy, so a disabled object still updates
        // when the controller changes.
        InputManager.OnControllerStateChanged += OnControllerStateChanged;
    }

    /// <summary>
    /// Initialize
    /// </summary>
    private void OnEnable()
    {
        // Refreshes on every enable, since the controller may have changed while the object was
        // inactive.
        OnControllerStateChanged();
    }

    /// <summary>
    /// Clean up
    /// </summary>
    private void OnDestroy()
    {
        InputManager.OnControllerStateChanged -= OnControllerStateChanged;
    }

    /// <summary>
    /// Callback for when the current controller state has changed
    /// </summary>
    private void OnControllerStateChanged()
    {
        bool useGamepad = InputManager.UseGamepad;
        // Exactly one of the two roots is active at any time.
        m_gamepadControls.gameObject.SetActive(useGamepad);
        m_keyboardControls.gameObject.SetActive(!useGamepad);
    }
}
