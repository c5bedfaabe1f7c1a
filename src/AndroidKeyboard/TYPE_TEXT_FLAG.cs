/*
 * Text input options, each a separate bit from 0x1000 to 0x80000, so several can be ORed into one
 * value; None is the empty set.
 */
namespace AndroidKeyboard
{
    public enum TYPE_TEXT_FLAG
    {
        None = 0,

        TYPE_TEXT_FLAG_CAP_CHARACTERS = 0x00001000,
        TYPE_TEXT_FLAG_CAP_WORDS = 0x00002000,
        TYPE_TEXT_FLAG_CAP_SENTENCES = 0x00004000,
        TYPE_TEXT_FLAG_AUTO_CORRECT = 0x00008000,
        TYPE_TEXT_FLAG_AUTO_COMPLETE = 0x00010000,
        TYPE_TEXT_FLAG_MULTI_LINE = 0x00020000,
        TYPE_TEXT_FLAG_IME_MULTI_LINE = 0x00040000,
        TYPE_TEXT_FLAG_NO_SUGGESTIONS = 0x00080000,
    }
}
