/*
 * Flags whether advanced start is available for one sbyte tower level.
 */
namespace ServerLibrary.Packets
{
    public struct InfinityTowerAdvancedStartAvailableInfo
    {
        public sbyte InfinityTowerLevel;
        public bool AdvancedStartAvailable;
    }
}
