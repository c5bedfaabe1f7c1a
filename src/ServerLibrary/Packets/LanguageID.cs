/*
 * Sbyte language codes: INVALID is -1 and Kor aliases KOREAN 1. The default 0 is unnamed.
 */
namespace ServerLibrary.Packets
{
    public enum LanguageID : sbyte
    {
        INVALID_LANGUAGE_ID = -1,

        KOREAN = 1,
        ENGLISH = 2,
        CHINESE = 3,
        Kor = KOREAN,
    }
}
