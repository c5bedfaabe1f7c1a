/*
 * Join routes valued 1 to 5 and 99; the default 0 names no member.
 */
namespace ServerLibrary.Packets
{
    public enum InviteType
    {
        JoinNormal = 1,
        JoinKakao_Friend = 2,
        Join_Event = 3,
        Join_PPI = 4,
        Join_CPI = 5,
        Join_None = 99
    }
}
