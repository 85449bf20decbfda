/*
 * Contract for an input source that reads an analog value and a pressed state from an InputDevice.
 */
namespace InControl
{
    public interface InputControlSource
    {
        float  GetValue( InputDevice inputDevice );
        bool   GetState( InputDevice inputDevice );
    }
}
