/*
 * Request to unequip one item, identified by ID, with an IsAll flag.
 */
using ServerLibrary;
using ServerLibrary.Packets;

namespace ServerLibrary.Packets
{
    class ItemUnEquipRequestPacket : AbstractRequestPacket, IPacket
    {
        public ItemID ItemID;
        public bool IsAll;

        /// <summary>
        /// isAll defaults to false, so passing only an item ID sends IsAll as false.
        /// </summary>
        public ItemUnEquipRequestPacket(ItemID itemID, bool isAll = false)
        {
            this.ItemID = itemID;
            this.IsAll = isAll;
        }

        public ItemUnEquipRequestPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.ItemUnEquipRequest; }
        }
    }
}
