/*
 * Sbyte platform codes, with INVALID aliasing -1. PC is 100 and LOST_ID follows implicitly as 101,
 * which stays within sbyte's limit of 127.
 */
namespace ServerLibrary.Packets
{
    public enum PlatformID : sbyte
    {
        INVALID_PLATFORM_ID = -1,

        KAKAO = 1,
        NAVER_LINE = 2,
        NAVER_BAND = 3,
        FACEBOOK = 4,
        GUEST = 5,
        GAMECENTER_IOS = 6,
        GOOGLE = 7,
        ETC_PLATFORM_ID = 99,
        PC = 100,
        LOST_ID,
        INVALID = INVALID_PLATFORM_ID,
    }
}
