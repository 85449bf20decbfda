/*
 * Samples keyboard and gamepad input once per frame while a level is being played. It exposes that
 * input as a movement axis, a camera-relative movement axis and per-button timers. Update reads
 * cInput and the active InControl device, merges them, and passes each button's held state through
 * UpdateButtonHistory. That method keeps up and down timers plus a single most-recent press event
 * and a single release event. Static properties report whether a gamepad is present, read and
 * write a persisted enable flag, and notify listeners when that flag is set. Instance is null
 * before Awake and after OnDestroy.
 */
using UnityEngine;

using InControl;

public class InputManager : MonoBehaviour
{
//  +-----------------------------------------------------------------+
//  |                                                                 |
//  |  Interface                                                      |
//  |                                                                 |
//  +-----------------------------------------------------------------+

    private static InputManager m_instance;
    public static InputManager Instance { get { return m_instance; } }

    public delegate void OnControllerStateChangedHandler ();
    /// <summary>
    /// The GamepadEnabled setter invokes this after it writes the preference; it is null when
    /// nothing is subscribed.
    /// </summary>
    public static OnControllerStateChangedHandler OnControllerStateChanged { get; set; }

    private const string m_gamepadEnabledKey = "CONTROLLER_ENALBED";

    private static bool m_hasGamepad;
    public static bool HasGamepad
    {
        // Once an instance exists this returns the value cached in Awake; before that, and after
        // OnDestroy, it queries the connected joystick names every time it is read.
        get { return (m_instance != null)? m_hasGamepad: (Input.GetJoystickNames().Length > 0); }
    }

    public static bool GamepadEnabled
    {
        // Reads the persisted flag, defaulting to 1 when a gamepad is present and 0 otherwise, so
        // on a first run a connected pad counts as enabled.
        get { return PlayerPrefs.GetInt(m_gamepadEnabledKey, (InputManager.HasGamepad)? 1: 0) == 1? true: false; }
        set
        {
            bool state = value;
            // PlayerPrefs has no bool setter, so the flag is stored as 1 or 0; listeners are
            // notified on every set, even when the value does not change.
            PlayerPrefs.SetInt(m_gamepadEnabledKey, (state)? 1: 0);

            if (OnControllerStateChanged != null)
                OnControllerStateChanged();
        }
    }

    public static bool UseGamepad
    {
        get { return InputManager.HasGamepad && InputManager.GamepadEnabled; }
    }

    /// <summary>
    /// Ring buffer of the camera transforms from the last four play frames; m_cameraHistoryStep is
    /// the next slot to write.
    /// </summary>
    private const int CAMERA_HISTORY_STEPS = 4;
    private int m_cameraHistoryStep;
    private Vector2[] m_axis = new Vector2 [1];
    private Vector2[] m_relativeAxis = new Vector2 [1];
    private float[] m_timeSinceButtonUp = new float [7];
    private float[] m_timeSinceButtonDown = new float [7];
    private Matrix4x4[] m_cameraHistory = new Matrix4x4[CAMERA_HISTORY_STEPS];

    private InputEvent m_buttonPressedEvent = new InputEvent ();
    private InputEvent m_buttonReleasedEvent = new InputEvent ();

    public Vector2 GetAxis (InputAxis a_axis)
    {
        return m_axis[(int) a_axis];
    }

    public Vector2 GetRelativeAxis (InputAxis a_axis)
    {
        return m_relativeAxis[(int) a_axis];
    }

    public float GetTimeSinceButtonUp (InputButton a_button)
    {
        return m_timeSinceButtonUp[(int) a_button];
    }

    public float GetTimeSinceButtonDown (InputButton a_button)
    {
        return m_timeSinceButtonDown[(int) a_button];
    }

    /// <summary>
    /// Only one press is tracked at a time, so this returns float.MaxValue for every button except
    /// the one pressed most recently.
    /// </summary>
    public float GetTimeSinceButtonPressed (InputButton a_button)
    {
        if (a_button == m_buttonPressedEvent.Button)
            return m_buttonPressedEvent.TimeSince;
        
        return float.MaxValue;
    }

    public float GetTimeSinceButtonReleased (InputButton a_button)
    {
        if (a_button == m_buttonReleasedEvent.Button)
            return m_buttonReleasedEvent.TimeSince;
        
        return float.MaxValue;
    }

    public void ClearAxis (InputAxis a_axis)
    {
        m_axis[(int) a_axis] = Vector2.zero;
    }

    public void ClearButtonPressed (InputButton a_button)
    {
        // InputButton.Count marks the slot as holding no button, and a time of float.MaxValue
        // stays put because the timer helper does not advance it.
        m_buttonPressedEvent.Button = InputButton.Count;
        m_buttonPressedEvent.TimeSince = float.MaxValue;
    }

    public void ClearButtonReleased (InputButton a_button)
    {
        m_buttonReleasedEvent.Button = InputButton.Count;
        m_buttonReleasedEvent.TimeSince = float.MaxValue;
    }

//  +-----------------------------------------------------------------+
//  |                                                                 |
//  |  Implementation                                                 |
//  |                                                                 |
//  +-----------------------------------------------------------------+

    private ButtonConsumer m_buttonConsumer = new ButtonConsumer();
    public ButtonConsumer ButtonConsumer { get { return m_buttonConsumer; } }

    private void Awake ()
    {
        // HasGamepad is read before m_instance is assigned, so it performs the live joystick
        // query, and that result is what gets cached.
        m_hasGamepad = InputManager.HasGamepad;
        m_instance = this;

        for (int i = 0; i < (int)InputButton.Count; ++i)
        {
            // Up timers start at zero, as if every button had just been released, so no release
            // fires on the first sampled frame; down timers start very large, so the first held
            // frame counts as a press.
            m_timeSinceButtonUp[i] = 0.0f;
            m_timeSinceButtonDown[i] = int.MaxValue;
        }

        m_buttonPressedEvent.Button = InputButton.Count;
        m_buttonPressedEvent.TimeSince = int.MaxValue;
        m_buttonReleasedEvent.Button = InputButton.Count;
        m_buttonReleasedEvent.TimeSince = int.MaxValue;
    }

    private void OnDestroy ()
    {
        m_instance = null;
    }

    private void Update ()
    {
        // Input is sampled only in the play state. While paused, the last axis values are kept; in
        // any other state the axes are zeroed and the button timers are left untouched.
        if (Game.Instance.ActiveGameState is GameState_Level_Play)
        {
            m_axis[(int) InputAxis.Move] = SampleAxis("Move X", "Move Y");

            // (step + 3) % 4 is the slot written on the previous play frame; for example, step 2
            // reads slot 1. The stick is therefore rotated by last frame's camera before this
            // frame's camera is recorded. The slots start as zero matrices, so the earliest frames
            // produce a zero vector.
            Vector3 p = m_cameraHistory[(m_cameraHistoryStep + 3) % CAMERA_HISTORY_STEPS].MultiplyVector(new Vector3(m_axis[0].x, 0.0f, m_axis[0].y));
                    // Assigning a Vector2 to the Vector3 gives (x, world z, 0), a ground-plane
                    // direction that is then normalised and rescaled to the raw stick magnitude.
                    p = new Vector2(p.x, p.z);
                    p.Normalize();
                    p *= m_axis[0].magnitude;

            m_relativeAxis[(int) InputAxis.Move] = p;

            m_cameraHistory[m_cameraHistoryStep] = PlayerCamera.Instance.transform.localToWorldMatrix;
            m_cameraHistoryStep = (m_cameraHistoryStep + 1) % CAMERA_HISTORY_STEPS;

            InputDevice gamepad = InControl.InputManager.ActiveDevice;
            // Keyboard and gamepad are OR-ed together, so either device can hold a button.
            bool modifier = cInput.GetButton("Modifier") || gamepad.GetControl(InputManager.GetInputControlType("Modifier")).IsPressed;

            // Holding the modifier suppresses the six action buttons and turns the Attack input
            // into Prone.
            UpdateButtonHistory(InputButton.Attack, (!modifier && (cInput.GetButton("Attack") || gamepad.GetControl(InputManager.GetInputControlType("Attack")).IsPressed)));
            UpdateButtonHistory(InputButton.Stun, (!modifier && (cInput.GetButton("Stun") || gamepad.GetControl(InputManager.GetInputControlType("Stun")).IsPressed)));
            UpdateButtonHistory(InputButton.Weapon, (!modifier && (cInput.GetButton("Weapon") || gamepad.GetControl(InputManager.GetInputControlType("Weapon")).IsPressed)));
            UpdateButtonHistory(InputButton.Artifact, (!modifier && (cInput.GetButton("Artifact") || gamepad.GetControl(InputManager.GetInputControlType("Artifact")).IsPressed)));
            UpdateButtonHistory(InputButton.Counter, (!modifier && (cInput.GetButton("Counter") || gamepad.GetControl(InputManager.GetInputControlType("Counter")).IsPressed)));
            UpdateButtonHistory(InputButton.Dodge, (!modifier && (cInput.GetButton("Dodge") || gamepad.GetControl(InputManager.GetInputControlType("Dodge")).IsPressed)));
            UpdateButtonHistory(InputButton.Prone, (modifier && (cInput.GetButton("Attack") || gamepad.GetControl(InputManager.GetInputControlType("Attack")).IsPressed)));
        }
        else if (! (Game.Instance.ActiveGameState is GameState_Level_Pause))
        {
            m_axis[(int) InputAxis.Move] = Vector2.zero;
            m_relativeAxis[(int) InputAxis.Move] = Vector2.zero;
        }
    }
    
    private void LateUpdate ()
    {
        // The interact request set during this frame is moved aside for OnGUI and the slot is
        // reopened, so the prompt reflects the previous frame's request.
        m_cachedInteractInput = m_interactInput;
        m_interactInput = null;
    }

    private ConditionInputButton m_interactInput;
    private ConditionInputButton m_cachedInteractInput;
    public ConditionInputButton InteractInput
    {
        set
        {
            // Only the first request each frame is kept; later ones are ignored until LateUpdate
            // clears the slot.
            if (m_interactInput == null)
                m_interactInput = value;
        }
    }

    private void OnGUI ()
    {
        if (m_cachedInteractInput != null)
        {
            string yKeyIcon = string.Empty;

            GUI.Label(new Rect(Screen.width / 2 - 30, Screen.height - 50, 60, 40), yKeyIcon);
        }
    }

    private Vector2 SampleAxis (string a_axisX, string a_axisY)
    {
        Vector2 axis = new Vector2 (cInput.GetAxisRaw(a_axisX), cInput.GetAxisRaw(a_axisY));

        // Keyboard and stick are summed and then clamped to length 1. For example, keyboard (1, 0)
        // plus stick (0.5, 0.5) gives (1.5, 0.5), with magnitude about 1.58, which clamps to about
        // (0.95, 0.32).
        axis.x += InControl.InputManager.ActiveDevice.Direction.X;
        axis.y += InControl.InputManager.ActiveDevice.Direction.Y;
        axis = Vector2.ClampMagnitude(axis, 1.0f);

        return axis;
    }

    private void UpdateButtonHistory (InputButton a_button, bool a_value)
    {
        int i = (int) a_button;
        bool buttonUp = !a_value;
        bool buttonDown = a_value;

        // A press is a frame where the button is down but its down timer was non-zero, meaning it
        // was not down on the previous sampled frame; a release is the mirror case, using the up
        // timer.
        bool pressed = buttonDown && m_timeSinceButtonDown[i] != 0.0f;
        bool released = buttonUp && m_timeSinceButtonUp[i] != 0.0f;

        m_timeSinceButtonUp[i] = UpdateButtonHistory(m_timeSinceButtonUp[i], buttonUp);
        m_timeSinceButtonDown[i] = UpdateButtonHistory(m_timeSinceButtonDown[i], buttonDown);

        // A new press replaces whatever button the shared event held. Otherwise only the call for
        // the button already in the event ages it, so the event ages once per Update.
        if (pressed)
        {
            m_buttonPressedEvent.Button = a_button;
            m_buttonPressedEvent.TimeSince = 0.0f;
        }
        else if (m_buttonPressedEvent.Button == a_button)
        {
            m_buttonPressedEvent.TimeSince = UpdateButtonHistory(m_buttonPressedEvent.TimeSince, false);
        }

        if (released)
        {
            m_buttonReleasedEvent.Button = a_button;
            m_buttonReleasedEvent.TimeSince = 0.0f;
        }
        else if (m_buttonReleasedEvent.Button == a_button)
        {
            m_buttonReleasedEvent.TimeSince = UpdateButtonHistory(m_buttonReleasedEvent.TimeSince, false);
        }
    }

    private float UpdateButtonHistory (float a_history, bool a_value)
    {
        // Returns zero while the condition holds and otherwise adds the frame time; float.MaxValue
        // is returned unchanged so cleared timers stay cleared.
        return (a_value)? 0.0f: (a_history != float.MaxValue)? a_history + Time.deltaTime: a_history;
    }

    /// <summary>
    /// Maps an action name to the InControl control that triggers it on a gamepad; the first
    /// matching name wins.
    /// </summary>
    public static InputControlType GetInputControlType (string a_inputName)
    {
        if (a_inputName == "Attack")	return InputControlType.Action3;
        if (a_inputName == "Stun")	    return InputControlType.Action2;
        if (a_inputName == "Weapon")	return InputControlType.LeftBumper;
        if (a_inputName == "Artifact")	return InputControlType.RightBumper;
        if (a_inputName == "Counter")	return InputControlType.Action4;
        if (a_inputName == "Dodge")	    return InputControlType.Action1;

        if (a_inputName == "Attack")	return InputControlType.Action1;
        if (a_inputName == "Modifier")	return InputControlType.LeftTrigger;

        if (a_inputName == "Select")    return InputControlType.Select;
        if (a_inputName == "X")    return InputControlType.Action3;
        // Names with no mapping return -1 cast to the enum.
        return (InputControlType)(-1);
    }
}
