/*
 * Sbyte store codes 11 to 18, plus ETC 99 and INVALID -1. The default 0 matches no member.
 */
namespace ServerLibrary.Packets
{
    public enum MarketID : sbyte
    {
        INVALID_MARKET_ID = -1,

        APPLE_STORE = 11,
        GOOGLE_STORE = 12,
        T_STORE = 13,
        OLLEH_STORE = 14,
        OZ_STORE = 15,
        SAMSUNG_STORE = 16,
        APP_FREE = 17,
        N_STORE = 18,
        ETC_MARKET_ID = 99,
    }
}
