/*
 * Announces a free-for-all serial kill and carries only the current SerialKillCount.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class MultiBattleFreeForAllSerialKillNotifyPacket : IPacket
    {
        public int SerialKillCount;

        public MultiBattleFreeForAllSerialKillNotifyPacket()
        {}

        public PacketID ID
        {
            get { return PacketID.MultiBattleFreeForAllSerialKillNotify; }
        }
    }
}
