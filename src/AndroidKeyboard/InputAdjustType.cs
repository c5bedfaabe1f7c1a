/*
 * Two soft-keyboard adjust modes: pan is 0 and resize is 1.
 */
namespace AndroidKeyboard
{
    public enum InputAdjustType
    {
        SOFT_INPUT_ADJUST_PAN,
        SOFT_INPUT_ADJUST_RESIZE,
    }
}
