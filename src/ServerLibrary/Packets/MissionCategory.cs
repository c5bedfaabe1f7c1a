/*
 * Byte-backed mission categories; DAILY_MISSION is the only member and is 0.
 */
namespace ServerLibrary.Packets
{
    public enum MissionCategory : byte
    {
        DAILY_MISSION
    }
}
