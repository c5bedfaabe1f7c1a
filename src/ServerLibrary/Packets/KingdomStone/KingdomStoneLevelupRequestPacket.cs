/*
 * Request to level up a kingdom stone. It names the stone ID and the material stack items.
 */
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets.KingdomStone
{
    public class KingdomStoneLevelupRequestPacket : AbstractRequestPacket, IPacket
    {
        public int KingdomStoneID;
        public StackInventoryItem[] Materials;

        /// <summary>
        /// The empty constructor leaves KingdomStoneID at 0 and Materials null.
        /// </summary>
        public KingdomStoneLevelupRequestPacket() { }

        public KingdomStoneLevelupRequestPacket(int kingdomStoneID, StackInventoryItem[] materials)
        {
            KingdomStoneID = kingdomStoneID;
            Materials = materials;
        }

        public PacketID ID
        {
            get { return PacketID.KingdomStoneLevelupRequest; }
        }
    }
}
