/*
 * Touch phases: None at zero, then Down, Up and Pressed.
 */
namespace Assets.Script.Common
{
    public enum TouchEvent
    {
        None,
        Down,
        Up,
        Pressed,
    }
}
