/*
 * Keyboard input classes numbered 1 to 4, so a zero value matches no member.
 */
namespace AndroidKeyboard
{
    public enum KeyboardClass
    {
        TYPE_CLASS_TEXT = 1,
        TYPE_CLASS_NUMBER = 2,
        TYPE_CLASS_PHONE = 3,
        TYPE_CLASS_DATETIME = 4
    }
}
