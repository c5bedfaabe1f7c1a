/*
 * Request naming a kingdom stone ID and a set of item IDs for a conversion.
 */
using ServerLibrary;
using ServerLibrary.Packets;

namespace ServerLibrary.Packets.KingdomStone
{
    public class KingdomStoneConversionRequestPacket : AbstractRequestPacket, IPacket
    {
        public int KingdomStoneID;
        public ItemID[] ItemIDs;

        public KingdomStoneConversionRequestPacket() {}

        /// <summary>
        /// Sets only the stone ID, so ItemIDs stays null until it is assigned.
        /// </summary>
        public KingdomStoneConversionRequestPacket(int kingdomStoneID)
        {
            KingdomStoneID = kingdomStoneID;
        }

        public PacketID ID
        {
            get { return PacketID.KingdomStoneConversionRequest; }
        }
    }
}
