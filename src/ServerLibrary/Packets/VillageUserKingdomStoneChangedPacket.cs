/*
 * Notice that the kingdom stone levels of one NetID changed, carrying the full array of
 * KingdomStoneLevelInfo entries.
 */
using ServerLibrary.Packets.KingdomStone;

namespace ServerLibrary.Packets
{
    public class VillageUserKingdomStoneChangedPacket : IPacket
    {
        public NetID NetID;
        public KingdomStoneLevelInfo[] KingdomStoneLevelInfos;

        #region IPacket 멤버

        public PacketID ID
        {
            get { return PacketID.VillageUserKingdomStoneChanged; }
        }

        #endregion
    }
}
