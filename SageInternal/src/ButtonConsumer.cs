/*
 * Lets an object claim a button's press or release for one processing pass. Each array holds one
 * slot per InputButton value, and each slot stores the object registered for that button. Process
 * clears the InputManager flag only in slots owned by the given object, then empties every slot.
 */
using UnityEngine;

public class ButtonConsumer
{
    UnityEngine.Object[] m_objectToConsumeButtonPress = new UnityEngine.Object[7];
    UnityEngine.Object[] m_objectToConsumeButtonRelease = new UnityEngine.Object[7];

    public void SetObjectToConsumeButtonPress(InputButton a_button, UnityEngine.Object a_object)
    {
        m_objectToConsumeButtonPress[(int)a_button] = a_object;
    }

    //------------------------
    public void SetObjectToConsumeButtonRelease(InputButton a_button, UnityEngine.Object a_object)
    {
        m_objectToConsumeButtonRelease[(int)a_button] = a_object;
    }

    //------------------------
    public void Process(UnityEngine.Object a_object)
    {
        for (int i = 0; i < 7; ++i)
        {
            InputButton button = (InputButton)i;

            if (m_objectToConsumeButtonPress[i] == a_object)
                InputManager.Instance.ClearButtonPressed(button);
            if (m_objectToConsumeButtonRelease[i] == a_object)
                InputManager.Instance.ClearButtonReleased(button);

            // Slots are emptied whatever their owner, so a registration lasts only until the next
            // Process call, whichever object makes it.
            m_objectToConsumeButtonPress[i] = null;
            m_objectToConsumeButtonRelease[i] = null;
        }
    }
}
