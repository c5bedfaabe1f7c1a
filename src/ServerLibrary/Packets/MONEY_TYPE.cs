/*
 * Currency kinds with explicit values: AKKAD 0, GEM 1 and GOLD 2.
 */
namespace ServerLibrary.Packets
{
    public enum MONEY_TYPE
    {
        MONEY_TYPE_AKKAD = 0,
        MONEY_TYPE_GEM = 1,
        MONEY_TYPE_GOLD = 2,
    }
}
