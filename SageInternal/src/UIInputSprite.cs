/*
 * Shows the prompt for one named input as either a gamepad sprite or a keyboard label plus sprite,
 * choosing by InputManager.UseGamepad. Awake subscribes to InputManager.OnControllerStateChanged
 * and OnDestroy removes that subscription, so the display refreshes on every controller switch as
 * well as on each enable. Bindings come from UIManager, looked up by the input name for gamepad
 * and by the key text cInput reports for keyboard. The two string properties give localised button
 * text and are computed fresh on each read.
 */
using InControl;
using System;
using UnityEngine;

/// <summary>
/// Visualizes an input sprite based on the current controller
/// </summary>
public class UIInputSprite : MonoBehaviour
{
    /// <summary>
    /// Serializable so entries can be filled in from the inspector; links an input to the sprite
    /// and localisation key that represent it.
    /// </summary>
    [Serializable]
    public class Binding
    {
        public string InputName;                            // Input name
        public InputControlType InputControlType;           // Gamepad input
        public string SpriteName;                           // Sprite name
        public string ButtonString;                         // Localised button string
    }

    [SerializeField]
    private string m_inputName;                             // Input name
    [SerializeField]
    private UISprite m_controllerSprite = null;             // Controller sprite
    [SerializeField]
    private UILabel m_keyboardText = null;                  // Keyboard text
    [SerializeField]
    private UISprite m_keyboardSprite = null;               // Keyboard sprite

    /// <summary>
    /// Gets the button string for the controller state
    /// </summary>
    public string ControllerButtonString
    { 
        get 
        {
            Binding binding = UIManager.Instance.GetControllerBinding(InputManager.GetInputControlType(m_inputName), m_inputName);
            // No matching binding yields an empty string rather than a localisation lookup.
            if (binding != null)
            {
                return UIUtils.GetString(binding.ButtonString);
            }
            else
            {
                return string.Empty;
            }
        } 
    }

    /// <summary>
    /// Gets the button string for the keyboard state
    /// </summary>
    public string KMButtonString
    { 
        get 
        {
            Binding binding = UIManager.Instance.GetInputBinding(cInput.GetText(m_inputName));
            string keyBind = cInput.GetText(m_inputName);

            // Keyboard keys are shown by formatting their own text into INPUT_KEY; only mouse
            // buttons use the binding's localised string.
            if (!keyBind.Contains("Mouse"))
            {
                return UIUtils.GetString("INPUT_KEY", keyBind);
            }
            else
            {
                return UIUtils.GetString(binding.ButtonString);
            }
        } 
    }

    /// <summary>
    /// Initialize references
    /// </summary>
    void Awake()
    {
        InputManager.OnControllerStateChanged += OnControllerStateChanged;
    }

    /// <summary>
    /// Initialize
    /// </summary>
    void OnEnable()
    {
        // Does nothing while cInput.length is zero, leaving the sprites as they were.
        if (cInput.length > 0)
        {
            bool useGamepad = InputManager.UseGamepad;
            // Gamepad bindings are keyed by the input name, keyboard ones by the bound key's text.
            Binding binding = UIManager.Instance.GetInputBinding(useGamepad ? m_inputName : cInput.GetText(m_inputName));

            if (useGamepad)
            {
                m_controllerSprite.enabled = true;
                m_controllerSprite.spriteName = binding.SpriteName;

                m_keyboardText.enabled = false;
                m_keyboardSprite.enabled = false;
            }
            else
            {
                string keyBind = cInput.GetText(m_inputName);
                // Puts a line break after "Page" so a key such as PageUp shows as Page above Up.
                keyBind = keyBind.Replace("Page", "Page\n");
                m_keyboardText.enabled = keyBind.Contains("Mouse") ? false : true;
                
                // Mouse bindings hide the text and rely on the sprite alone.
                if (!keyBind.Contains("Mouse"))
                {
                    m_keyboardText.enabled = true;
                    m_keyboardText.text = keyBind;
                }
                else
                {
                    m_keyboardText.enabled = false;
                }

                m_keyboardSprite.spriteName = binding.SpriteName;
                m_keyboardSprite.enabled = true;
                
                m_controllerSprite.enabled = false;
            }
        }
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
        // Reuses the enable logic so a controller switch while visible updates the sprites
        // immediately.
        OnEnable();
    }
}
