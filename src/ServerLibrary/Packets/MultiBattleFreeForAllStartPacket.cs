/*
 * Marks the start of a free-for-all with the total damage so far, the user count and the elapsed
 * seconds.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class MultiBattleFreeForAllStartPacket : IPacket
    {
        public long TotalDamage;
        public int UserCount;
        public int ElapsedSec;

        public MultiBattleFreeForAllStartPacket()
        {}

        public PacketID ID
        {
            get { return PacketID.MultiBattleFreeForAllStart; }
        }
    }
}
