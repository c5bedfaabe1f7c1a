/*
 * Sbyte OS codes 1 to 4, plus ETC 99 and INVALID -1; the default 0 is unnamed.
 */
namespace ServerLibrary.Packets
{
    public enum OSID : sbyte
    {
        INVALID_OS_ID = -1,

        IOS = 1,
        ANDROID = 2,
        TIZEN = 3,
        WINDOWS = 4,
        ETC_OS_ID = 99,
    }
}
