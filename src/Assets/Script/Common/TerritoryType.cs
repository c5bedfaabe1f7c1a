/*
 * TERRITORY1 to TERRITORY10 take values 1–10, NONE is 0, and COUNT is 11.
 */
namespace Assets.Script.Common
{
    public enum TerritoryType
    {
		NONE,
        TERRITORY1,
        TERRITORY2,
        TERRITORY3,
        TERRITORY4,
        TERRITORY5,
        TERRITORY6,
        TERRITORY7,
        TERRITORY8,
        TERRITORY9,
        TERRITORY10,

        COUNT,
    }
}
