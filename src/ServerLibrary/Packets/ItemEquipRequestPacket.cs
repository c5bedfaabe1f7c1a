/*
 * Request to equip one item. One constructor takes the item ID, and the other leaves it at its
 * default.
 */
using ServerLibrary;
using ServerLibrary.Packets;

namespace ServerLibrary.Packets
{
    public class ItemEquipRequestPacket : AbstractRequestPacket, IPacket
    {
        public ItemID ItemID;
        /// <summary>
        /// Stays EquipIndex.None unless it is assigned after construction, because neither
        /// constructor sets it.
        /// </summary>
        public EquipIndex EquipIndex = EquipIndex.None;

        public ItemEquipRequestPacket(ItemID itemID)
        {
            this.ItemID = itemID;
        }

        public ItemEquipRequestPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.ItemEquipRequest; }
        }
    }
}
