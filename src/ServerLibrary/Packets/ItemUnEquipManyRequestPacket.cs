/*
 * Request to unequip several items at once, identified by their IDs.
 */
using ServerLibrary;
using ServerLibrary.Packets;

namespace ServerLibrary.Packets
{
    class ItemUnEquipManyRequestPacket : AbstractRequestPacket, IPacket
    {
        public ItemID[] ItemIDs;

        /// <summary>
        /// Stores the given array reference as it is, so a null argument leaves ItemIDs null.
        /// </summary>
        public ItemUnEquipManyRequestPacket(ItemID[] itemIDs)
        {
            this.ItemIDs = itemIDs;
        }

        public ItemUnEquipManyRequestPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.ItemUnEquipManyRequest; }
        }
    }
}
